/*
 * Shows either who occupies the player's own beach-head or the bases the player occupies, and the
 * tab buttons switch between the two through m_bOccupyOthers. Init sets the tab, asks the server
 * for occupation info and draws from the stored PlayerPropertyBeachHead data. The resist button
 * leads to a PVP fight against the occupier.
 */
using UnityEngine;
using myth;

/// <summary>
/// Occupations of the beach-head (GUI/BeachHead/BeachHeadOccupyUI): who holds my base (with the
/// resistance against them), or the bases I hold on others.
/// </summary>
public class BeachHeadOccupyUI : BeachHeadBaseUI
{
    public UILabel m_TitleLabel;
    public UILabel[] m_ItemLabels;
    public GameObject m_ResistBtn;

    private bool m_bOccupyOthers;

    public void Init(bool occupyOthers)
    {
        Utility.DebugLog("BeachHeadOccupyUI.Init others:" + occupyOthers);
        m_bOccupyOthers = occupyOthers;
        NetSender.Instance.SendGetOccupyInfo();
        Show();
    }

    public override ObserverType GetType()
    {
        return ObserverType.OT_BeachHeadOccupy;
    }

    protected override void Show()
    {
        PlayerPropertyBeachHead bh = BeachPro();
        OccupyItemProto occupier = bh.m_Occupier;
        // The resist button shows only on the player's own tab, and only while someone occupies
        // the base.
        m_ResistBtn.SetActiveRecursively(!m_bOccupyOthers && occupier != null);
        if (!m_bOccupyOthers)
        {
            m_TitleLabel.text = occupier == null ? Lang(730) : Lang(731, occupier.name);
            for (int i = 0; i < m_ItemLabels.Length; i++)
            {
                // The own tab has at most one occupier, so only the first label carries text.
                m_ItemLabels[i].text = (i == 0 && occupier != null) ? ItemText(occupier) : "";
            }
            return;
        }
        m_TitleLabel.text = Lang(726, bh.m_CapeCollinsons.Count.ToString());
        for (int i = 0; i < m_ItemLabels.Length; i++)
        {
            m_ItemLabels[i].text = i < bh.m_CapeCollinsons.Count ? ItemText(bh.m_CapeCollinsons[i]) : "";
        }
    }

    private static string ItemText(OccupyItemProto item)
    {
        // Minutes left are the gap in milliseconds between the item's end time and the main
        // property's current time, divided by 60000. For example, 150000 ms gives 2, and a past
        // end time is shown as 0 by the Max below.
        long minutes = (long)((item.endTime - Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.CurTimeMillisecond) / 60000);
        return Lang(734, item.name, item.level.ToString(), System.Math.Max(0, minutes).ToString());
    }

    public void OnMineTabClick()
    {
        m_bOccupyOthers = false;
        Show();
    }

    public void OnOthersTabClick()
    {
        m_bOccupyOthers = true;
        Show();
    }

    public void OnResistClick()
    {
        OccupyItemProto occupier = BeachPro().m_Occupier;
        if (occupier != null)
        {
            Globals.Instance.DataAnalysisManager.CollectFreedomBattleBoss(occupier.id);
            Globals.Instance.GUIListener.OnPvpUIShow(occupier.leaderCardId, occupier.leaderCardLevel, occupier.name,
                1, -1, occupier.id, PVPUI.OriginResist);
        }
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
