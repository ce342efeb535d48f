/*
 * One row of a player list showing the leader card's level, name and head icon, with a follow or
 * unfollow button. SetData fills the row. It picks which of two windows and which background are
 * visible from whether the row belongs to the viewer's own concern list and, there, whether the
 * player is a friend and in game. Start only sets the button captions, reading the flag SetData
 * stored. The button sends add or remove for the stored player ID.
 */
using UnityEngine;
using System.Text;

public class ItemMyConcern : MonoBehaviour
{
    public UILabel LevelLabel;
    public UILabel NameLabel;
    public UILabel RelationLabel;
    public UILabel TipLabel;
    public UILabel ConcernLabel;
    public UILabel ClickConcernLabel;
    public GameObject MyConcernWnd;
    public GameObject AddConcernWnd;
    public GameObject IconSlot;
    public UIButton background;
    public UIAtlas m_Atlas;
    public UISprite m_NormalBackground;
    public UISprite m_GrayBackground;

    private bool m_isMyConcern;
    private BriefPlayersInfo m_PlayerInfo;
    
	
    /// <summary>
    /// Start runs before the first frame the object is active, so SetData must be called before
    /// then for this caption to match; a later SetData leaves it unchanged.
    /// </summary>
    void Start()
    {
        if (this.m_isMyConcern)
        {
			ConcernLabel.text = "[ff0000]" + Globals.Instance.LangManager.GetString(282);
        }
        else
        {
			ConcernLabel.text = "[00ff00]" + Globals.Instance.LangManager.GetString(236);
        }
		
		this.ClickConcernLabel.text = "[00ff00]" + Globals.Instance.LangManager.GetString(237);


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(BriefPlayersInfo info, bool bMyConcern)
    {
        LangManager lang = Globals.Instance.LangManager;
        this.LevelLabel.text = info.leaderCardLevel.ToString();
        this.NameLabel.text = info.name;
        this.m_PlayerInfo = info;

        this.m_isMyConcern = bMyConcern;

        CardData cardData = Globals.Instance.CardManager.GetCardData(info.leaderCardID);
        if (cardData != null)
        {
            GameObject go = Globals.Instance.IconManager.GetHeadIcon(cardData.m_CardIcon, cardData.m_StarLevel, info.leaderCardDiamond);
            if (go)
            {
                go.transform.parent = this.IconSlot.transform;
                go.transform.localPosition = new Vector3(0, 0, 0);
                BoxCollider bc = go.AddComponent<BoxCollider>();
                if (bc)
                {
                    bc.size = new Vector3(1, 1, 0);
                }
                 
                // An existing CardHeadInfo on the icon is reused rather than adding a second one.
                CardHeadInfo chi = go.GetComponent<CardHeadInfo>();
                if (chi == null)
                {
                    chi = go.AddComponent<CardHeadInfo>();
                }

                chi.m_CardID = info.leaderCardID;
                chi.m_Level = info.leaderCardLevel;
            }
            
        }


        // In the own list, a friend who is in game gets the normal background and MyConcernWnd. A
        // friend out of game and a non-friend both get the grey background and AddConcernWnd,
        // differing only in the relation and tip text.
        if (bMyConcern)
        {
            this.AddConcernWnd.active = false;
            this.AddConcernWnd.SetActiveRecursively(false);

            if (info.isFriend == true)
            {
                this.RelationLabel.text = "[ffffff]" + lang.GetString(7);
                

                
                if (info.inGame == true)
                {
					this.TipLabel.text = "[fff9b3]" + lang.GetString(9);
                    this.DisableBackground(true);
                    this.MyConcernWnd.active = true;
                    this.MyConcernWnd.SetActiveRecursively(true);
                }
                else
                {
					this.TipLabel.text = lang.GetString(10);
                    this.DisableBackground(false);
                    this.MyConcernWnd.active = false;
                    this.MyConcernWnd.SetActiveRecursively(false);

                    this.AddConcernWnd.active = true;
                    this.AddConcernWnd.SetActiveRecursively(true);
                }
            }
            else
            {
				this.RelationLabel.text = "[ffffff]" + lang.GetString(8);
				this.TipLabel.text = "[ff3030]" + lang.GetString(11);
                this.DisableBackground(false);
                this.MyConcernWnd.active = false;
                this.MyConcernWnd.SetActiveRecursively(false);

                this.AddConcernWnd.active = true;
                this.AddConcernWnd.SetActiveRecursively(true);
            }

        }
        else
        {
            // Outside the own list only AddConcernWnd shows, and the relation and tip labels are
            // cleared.
            this.MyConcernWnd.active = false;
            this.MyConcernWnd.SetActiveRecursively(false);

            this.AddConcernWnd.active = true;
            this.AddConcernWnd.SetActiveRecursively(true);

            this.RelationLabel.text = string.Empty;
            this.TipLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// true shows the normal background and hides the grey one, false does the reverse, so exactly
    /// one is active after each call.
    /// </summary>
    private void DisableBackground(bool bEnable)
    {
        this.m_NormalBackground.gameObject.SetActiveRecursively(bEnable);
        this.m_GrayBackground.gameObject.SetActiveRecursively(!bEnable);
    }

    public void OnConcernBtnClick()
    {
        // m_isMyConcern picks the command: rows in the own list remove, others add, and only
        // adding is reported to analytics.
        if (m_isMyConcern)
        {
            NetSender.Instance.SendRemoveConcernCmd(this.m_PlayerInfo.id);
        }
        else
        {
            NetSender.Instance.SendAddConcernCmd(this.m_PlayerInfo.id);

            Globals.Instance.DataAnalysisManager.CollectInviteFriendByList(m_PlayerInfo.id);
        }
    }

    public void OnCheckFriendBtnClick()
    {
		Globals.Instance.GUIListener.OnFriendDetailShow(m_PlayerInfo);
    }
}
