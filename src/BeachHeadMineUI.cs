/*
 * Shows the beach-head mine: the cards working in it, the silver waiting in it and one line for
 * each base the player holds, and sends the harvest and deploy requests. Init asks the server for
 * the mine's income, then draws at once from what PlayerPropertyBeachHead already holds, using the
 * base class's Lang and CardsText helpers to build the texts.
 */
using UnityEngine;

/// <summary>
/// Beach-head mine (GUI/BeachHead/BeachHeadMineUI): the cards working in it, the silver ready to
/// harvest and the silver of the mines of the bases I hold.
/// </summary>
public class BeachHeadMineUI : BeachHeadBaseUI
{
    public UILabel m_CardsLabel;
    public UILabel m_IncomeLabel;
    public UILabel[] m_CapeLabels;

    public void Init()
    {
        Utility.DebugLog("BeachHeadMineUI.Init");
        NetSender.Instance.SendGetMineIncomeInfo();
        Show();
    }

    public override ObserverType GetType()
    {
        return ObserverType.OT_BeachHeadMine;
    }

    protected override void Show()
    {
        PlayerPropertyBeachHead bh = BeachPro();
        m_CardsLabel.text = CardsText(bh.m_MineCards);
        m_IncomeLabel.text = Lang(732, bh.m_MineIncome.ToString(), bh.m_MineIncomePerHour.ToString());
        // Labels past the number of held bases are blanked, so no line is left over from a base no
        // longer in the list.
        for (int i = 0; i < m_CapeLabels.Length; i++)
        {
            m_CapeLabels[i].text = i < bh.m_CapeCollinsons.Count
                ? Lang(733, bh.m_CapeCollinsons[i].name, bh.m_CapeCollinsons[i].income.ToString()) : "";
        }
    }

    public void OnHarvestClick()
    {
        NetSender.Instance.SendHarvestOwnMineIncome();
    }

    public void OnHarvestCape0Click() { OnHarvestCapeClick(0); }
    public void OnHarvestCape1Click() { OnHarvestCapeClick(1); }
    public void OnHarvestCape2Click() { OnHarvestCapeClick(2); }

    /// <summary>
    /// The three cape buttons map to list indexes 0 to 2. A button whose base is not in the list
    /// sends nothing; for example, index 2 sends nothing while two bases are held.
    /// </summary>
    private void OnHarvestCapeClick(int index)
    {
        PlayerPropertyBeachHead bh = BeachPro();
        if (index < bh.m_CapeCollinsons.Count)
        {
            NetSender.Instance.SendHarvestCapeMineIncome(bh.m_CapeCollinsons[index].id);
        }
    }

    public void OnSelectCardClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadSelectCardUIShow(BeachHeadBuildUI.BuildType.BT_Mine);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
