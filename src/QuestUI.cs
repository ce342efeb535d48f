/*
 * Builds the quest list from the main player's quest property. Each entry's id is looked up in a
 * quest table loaded once from a protodata asset, and one row prefab is placed for each entry that
 * has a config. The screen registers itself with the main player in Start and unregisters in
 * OnDestroy. Every notice it receives rebuilds the whole list through FillList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Quest screen (GUI/Quest/QuestUI): one ItemQuestInfo row (prefab ItemPrefabPath) per quest of
/// PlayerPropertyQuest, finished ones first, with the name, reward and icon of its QuestConfig row.
/// A click on a finished row claims it (ItemQuestInfo.OnClick); the server's quest notices
/// (OT_QuestUI) rebuild the rows.
/// </summary>
public class QuestUI : CommonUI, IObserver
{
    public const string ItemPrefabPath = "GUI/Quest/ItemQuestInfo";

    public GameObject m_Grid;
    public float m_RowHeight = 110f;

    /// <summary>
    /// Shared by all instances and filled on the first lookup, then kept for the rest of the run.
    /// </summary>
    private static List<m.QuestConfig> s_Config;

    void Start()
    {
        Globals.Instance.PlayerManager.GetMainPlayer().Register(this);
    }

    /// <summary>
    /// Searches the cached table row by row and returns null when no row has the given id; FillList
    /// then skips that quest.
    /// </summary>
    public static m.QuestConfig GetQuestConfig(int questId)
    {
        if (s_Config == null)
        {
            TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "QuestConfig.protodata") as TextAsset;
            ProtoData<m.QuestConfig> protodata = new ProtoData<m.QuestConfig>(txt.bytes);
            s_Config = new List<m.QuestConfig>();
            for (int i = 0; i < protodata.Count; ++i)
            {
                s_Config.Add(protodata[i]);
            }
        }
        return s_Config.Find(q => q.id == questId);
    }

    public void Init(bool bNewGuide)
    {
        Utility.DebugLog("QuestUI.Init newGuide:" + bNewGuide);
        FillList();
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    private void FillList()
    {
        // Walks the children backwards and destroys them at once, so the indices stay valid while
        // children vanish and no old row is left beside the rebuilt ones.
        for (int i = m_Grid.transform.childCount - 1; i >= 0; --i)
        {
            DestroyImmediate(m_Grid.transform.GetChild(i).gameObject);
        }

        PlayerPropertyQuest questPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_QuestPro;
        List<KeyValuePair<int, bool>> quests = new List<KeyValuePair<int, bool>>(questPro.m_QuestList);
        // Finished quests (Value true) come first, and each group is in ascending id order:
        // (3,false),(1,true),(2,false) becomes (1,true),(2,false),(3,false).
        quests.Sort((a, b) => a.Value != b.Value ? (a.Value ? -1 : 1) : a.Key.CompareTo(b.Key));
        // Counts only rows actually placed, so a quest without config leaves no gap; the third
        // placed row sits at y = -2 * 110 = -220 with the default height.
        int row = 0;
        foreach (KeyValuePair<int, bool> pair in quests)
        {
            m.QuestConfig cfg = GetQuestConfig(pair.Key);
            if (cfg == null)
            {
                Utility.DebugLogWarning("QuestUI: no config for quest " + pair.Key);
                continue;
            }
            GameObject go = Instantiate(Resources.Load(ItemPrefabPath)) as GameObject;
            go.name = "Quest" + pair.Key;
            go.transform.parent = m_Grid.transform;
            go.transform.localPosition = new Vector3(0, -row * m_RowHeight, 0);
            go.transform.localScale = Vector3.one;
            go.GetComponent<ItemQuestInfo>().SetData(cfg.id, cfg.name, cfg.rewardDesc, pair.Value, cfg.icon, cfg.rewardType, cfg.rewardId);
            ++row;
        }
    }

    public ObserverType GetType()
    {
        return ObserverType.OT_QuestUI;
    }

    public void Refresh(IObservable obs, int id)
    {
        FillList();
    }

    public void OnDestroy()
    {
        Globals.Instance.PlayerManager.GetMainPlayer().Unregister(this);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
