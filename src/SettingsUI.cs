using UnityEngine;

/// <summary>
/// Settings screen (GUI/Settings/SettingsUI): the ItemSettings rows 0-4 (music, sound effects,
/// gift code, real-name registration, play-time check), each from prefab ItemPrefabPath.
/// </summary>
public class SettingsUI : CommonUI
{
    public const string ItemPrefabPath = "GUI/Settings/ItemSettings";

    public GameObject m_Grid;
    public float m_RowHeight = 80f;

    public void Init()
    {
        Utility.DebugLog("SettingsUI.Init");
        for (int i = 0; i < 5; ++i)
        {
            GameObject go = Instantiate(Resources.Load(ItemPrefabPath)) as GameObject;
            go.name = "Setting" + i;
            go.transform.parent = m_Grid.transform;
            go.transform.localPosition = new Vector3(0, -i * m_RowHeight, 0);
            go.transform.localScale = Vector3.one;
            go.GetComponent<ItemSettings>().init(i);
        }
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
