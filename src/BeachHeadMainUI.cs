/*
 * Requests the occupation info and shows the cached beach-head state at once. Every main-player
 * notice for OT_BeachHeadMain then repaints the two-line state label. The buttons only ask
 * GUIListener to open the building, mine, occupation or conquest screens.
 */
using UnityEngine;

/// <summary>
/// Beach-head base screen (GUI/BeachHead/BeachHeadMainUI): who holds my base and the mine income,
/// and the entries to the buildings, the mine, the occupations and the conquests.
/// </summary>
public class BeachHeadMainUI : BeachHeadBaseUI
{
    public UILabel m_StateLabel;

    public void Init()
    {
        Utility.DebugLog("BeachHeadMainUI.Init");
        // Buttons are unlocked before the request, so the screen can be used while the reply is
        // pending.
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        NetSender.Instance.SendGetOccupyInfo();
        Show();
    }

    public override ObserverType GetType()
    {
        return ObserverType.OT_BeachHeadMain;
    }

    protected override void Show()
    {
        PlayerPropertyBeachHead bh = BeachHeadBaseUI.BeachPro();
        // The first line depends on m_Occupier: text 730 when it is null, otherwise text 731 with
        // the occupier's name. The second line gives the count of m_CapeCollinsons through text
        // 726.
        m_StateLabel.text = (bh.m_Occupier == null ? BeachHeadBaseUI.Lang(730) : BeachHeadBaseUI.Lang(731, bh.m_Occupier.name))
            + "\n" + BeachHeadBaseUI.Lang(726, bh.m_CapeCollinsons.Count.ToString());
    }

    public void OnTrainingClick()
    {
        // Each building button opens the same build screen with its own BuildType.
        Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Training);
    }

    public void OnBarrackClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Barrack);
    }

    public void OnOrdnanceClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Ordnance);
    }

    public void OnCouncilClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Council);
    }

    public void OnMineClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMineUIShow();
    }

    public void OnOccupyClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadOccupyUIShow();
    }

    public void OnConquerClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadConquerShow();
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
