using UnityEngine;

/// <summary>
/// Beach-head base screen (GUI/BeachHead/BeachHeadMainUI): entry to the buildings, the mine, the
/// occupations and the conquests. Its buttons open those screens; their contents come with the
/// beach-head work.
/// </summary>
public class BeachHeadMainUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("BeachHeadMainUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnTrainingClick()
    {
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
