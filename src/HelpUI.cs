/*
 * Builds the help screen from HelpManager's topic array. Init instantiates one ItemHelp row per
 * topic under m_Grid and wires each row's click to OnTopicClick, which finds that id again in the
 * same array and fills the title and content labels. The remaining buttons only hand off to
 * GUIListener to open other screens.
 */
using UnityEngine;

/// <summary>
/// Help screen (GUI/Help/HelpUI): one ItemHelp row (prefab ItemPrefabPath) per topic of
/// HelpManager (StrategyConfig); a row click shows its title and text. Two buttons open the game
/// introduction pages (IntroduceUI) and the notice board (BulletinUI).
/// </summary>
public class HelpUI : CommonUI
{
    public const string ItemPrefabPath = "GUI/Help/ItemHelp";

    public GameObject m_Grid;
    public UILabel m_TitleLabel;
    public UILabel m_ContentLabel;
    public float m_RowHeight = 90f;

    public void Init()
    {
        Utility.DebugLog("HelpUI.Init");
        HelpData[] datas = Globals.Instance.HelpManager.m_HelpDatas;
        for (int i = 0; i < datas.Length; ++i)
        {
            GameObject go = Instantiate(Resources.Load(ItemPrefabPath)) as GameObject;
            // Row objects are named from the topic id, so id 3 gives "Help3".
            go.name = "Help" + datas[i].m_id;
            go.transform.parent = m_Grid.transform;
            // Rows stack downward by m_RowHeight: with the default 90, row 0 sits at y 0 and row 2
            // at y -180.
            go.transform.localPosition = new Vector3(0, -i * m_RowHeight, 0);
            go.transform.localScale = Vector3.one;
            ItemHelp item = go.GetComponent<ItemHelp>();
            item.SetData(datas[i]);
            item.m_OnItemClick = OnTopicClick;
        }
        // Both labels start empty and stay so until a row is clicked.
        m_TitleLabel.text = string.Empty;
        m_ContentLabel.text = string.Empty;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    private void OnTopicClick(int id)
    {
        // The loop scans every topic without stopping, so with duplicate ids the last match wins.
        // An id with no match leaves the labels as they were.
        foreach (HelpData data in Globals.Instance.HelpManager.m_HelpDatas)
        {
            if (data.m_id == id)
            {
                m_TitleLabel.text = data.m_title;
                m_ContentLabel.text = data.m_content;
            }
        }
    }

    public void OnIntroduceBtnClick()
    {
        Globals.Instance.GUIListener.onIntroduceUIShow(true, 0);
    }

    public void OnBulletinBtnClick()
    {
        Globals.Instance.GUIListener.OnBulletinUIShow(BulletinUI.BulletinType.BT_Notice);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
