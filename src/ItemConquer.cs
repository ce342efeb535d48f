/*
 * Shows one conquest target in a list. SetData fills the name, leader card level, PVP title with
 * target level, a tip when the target has a king and the leader's head icon, and keeps the target
 * and slot. OnClick passes those stored values to the PVP screen and records the target id for
 * analytics; before SetData it does nothing.
 */
using UnityEngine;

public class ItemConquer : MonoBehaviour 
{
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel DescLabel;
    public UILabel TipLabel;
    public GameObject IconSlot;
    BeachHeadTargetInfo m_TargetInfo;
    int m_Slot = -1;

	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetData( int slot, BeachHeadTargetInfo target)
    {
        m_Slot = slot;
        m_TargetInfo = target;
        NameLabel.text = target.name;
        LevelLabel.text = target.leaderCardLevel.ToString();

        {
            // PVP data is looked up by rank minus one, so rank 1 reads entry 0; if none exists
            // DescLabel keeps its previous text.
            PVPData data = Globals.Instance.PVPManager.GetPvpData(target.rank - 1);
            if (data != null)
                DescLabel.text = data.m_title + " Lv" + target.level;
        }


        if( target.hasKing )
        {
            TipLabel.text = Globals.Instance.LangManager.GetString(109);
        }
        else
        {
            // Cleared so an entry filled again does not keep an earlier tip.
            TipLabel.text = string.Empty;
        }

        {
            CardData cd = Globals.Instance.CardManager.GetCardData( target.leaderCardID );
            if( cd != null )
            {
                // Diamond level is fixed at 0 here.
                GameObject headIcon = Globals.Instance.IconManager.GetHeadIcon( cd.m_CardIcon, cd.m_StarLevel, 0 );
                if( headIcon != null )
                {
                    headIcon.transform.parent = IconSlot.transform;
                    headIcon.transform.localPosition = new Vector3( 0, 0, -1);
                }
            }
        }

    }


    public void OnClick()
    {
        if( null != m_TargetInfo )
        {
            Globals.Instance.GUIListener.OnPvpUIShow( m_TargetInfo.leaderCardID, 
                m_TargetInfo.leaderCardLevel, 
                m_TargetInfo.name, 
                m_TargetInfo.rank,
                m_Slot,
                m_TargetInfo.id,
                PVPUI.OriginConquer );
            Globals.Instance.DataAnalysisManager.CollectConquerTarget(m_TargetInfo.id);
        }
    }

}
