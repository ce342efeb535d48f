/*
 * Shows one of two player lists from the main player's friend property and rebuilds it whenever
 * that property notifies this screen. Init picks the mode and sets the tab buttons and the input
 * window. It then either draws the list at once or, for suggestions, sends a request and draws
 * once no reply is pending. Following by id sends the request from here, and the outcome arrives
 * later through Refresh, which sets the tip text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friends screen (GUI/Friend/SocialUI): the players I follow (friends first), or the players the
/// server suggests to follow, with a follow-by-id box. Rows are ItemMyConcern; the list follows the
/// OT_SocialUI notices (1 list changed, 2 follow done, 3 follow refused).
/// </summary>
public class SocialUI : CommonUI, IObserver
{
    public enum UIType
    {
        MyConcern,
        AddConcern,
    }

    public GameObject m_ScrollList;
    public GameObject ItemConcernPrefab;
    public GameObject m_AddByIdWnd;
    public UIInput m_IdInput;
    public UILabel m_TitleLabel;
    public UILabel m_TipLabel;
    public UILabel m_MsgNumLabel;
    public List<ImageButtonController> m_BtnGroup = new List<ImageButtonController>();

    /// <summary>
    /// Kept so that Refresh redraws the same list the player is looking at.
    /// </summary>
    private UIType m_UIType = UIType.MyConcern;

    void Start()
    {
        Globals.Instance.PlayerManager.GetMainPlayer().Register(this);
    }

    void OnDestroy()
    {
        // Globals.Instance may already be gone while the scene shuts down, so both it and the
        // player are checked before unregistering.
        Actor player = Globals.Instance != null ? Globals.Instance.PlayerManager.GetMainPlayer() : null;
        if (player != null)
        {
            player.Unregister(this);
        }
    }

    public ObserverType GetType()
    {
        return ObserverType.OT_SocialUI;
    }

    public void Refresh(IObservable obs, int id)
    {
        // Notice 2 shows text 602 and notice 3 shows text 603; every notice, these two included,
        // redraws the list.
        if (id == 2 || id == 3)
        {
            m_TipLabel.text = Globals.Instance.LangManager.GetString(id == 2 ? 602 : 603);
        }
        ShowList();
    }

    public void Init(UIType type)
    {
        Utility.DebugLog("SocialUI.Init " + type);
        m_UIType = type;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        // Index 0 is the MyConcern tab and index 1 the AddConcern tab; exactly one of them shows
        // pressed.
        m_BtnGroup[0].isPressed = type == UIType.MyConcern;
        m_BtnGroup[1].isPressed = type == UIType.AddConcern;
        m_AddByIdWnd.SetActiveRecursively(type == UIType.AddConcern);
        m_TipLabel.text = string.Empty;
        if (type == UIType.AddConcern)
        {
            // The suggestions come with S2C_RANDOM_FRIENDS, which notifies nobody: wait for the reply.
            NetSender.Instance.SendOtherPlayerInfoCmd(0);
            StartCoroutine(DoShowAfterReply());
        }
        else
        {
            ShowList();
        }
    }

    IEnumerator DoShowAfterReply()
    {
        // Checks once per frame until no reply is pending, then draws from whatever the friend
        // property holds.
        while (Globals.Instance.IsWaitingReply())
        {
            yield return 0;
        }
        ShowList();
    }

    void ShowList()
    {
        PlayerPropertyFriend friendPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_FriendPro;
        LangManager lang = Globals.Instance.LangManager;
        for (int i = 0; i < m_ScrollList.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and every old row is reached.
            Destroy(m_ScrollList.transform.GetChild(i).gameObject);
        }

        List<BriefPlayersInfo> list = new List<BriefPlayersInfo>();
        if (m_UIType == UIType.MyConcern)
        {
            // Friends are added before followed players, so they head the list; the title counts
            // both.
            list.AddRange(friendPro.m_FriendList.Values);
            list.AddRange(friendPro.m_ConcernList.Values);
            m_TitleLabel.text = lang.GetStringWithArgs(600, new string[] { list.Count.ToString() });
        }
        else
        {
            foreach (BriefPlayersInfo info in friendPro.m_Strangers.Values)
            {
                // Suggested players who are already followed or already friends are left out.
                if (!friendPro.IsConcern(info.id) && !friendPro.IsFriend(info.id))
                {
                    list.Add(info);
                }
            }
            m_TitleLabel.text = lang.GetString(601);
        }
        m_MsgNumLabel.text = friendPro.m_MsgList.Count.ToString();

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(ItemConcernPrefab) as GameObject;
            go.name = list[i].name;
            go.transform.parent = m_ScrollList.transform;
            // Rows are placed 135 units apart, from the top down.
            go.transform.localPosition = new Vector3(0, -i * 135, 0);
            go.transform.localScale = Vector3.one;
            // The second argument is true only for the followed list.
            go.GetComponent<ItemMyConcern>().SetData(list[i], m_UIType == UIType.MyConcern);
        }
    }

    public void OnMyConcernBtnClick()
    {
        Init(UIType.MyConcern);
    }

    public void OnAddConcernBtnClick()
    {
        Init(UIType.AddConcern);
    }

    // Follow the player whose id is typed in.
    public void OnFollowIdBtnClick()
    {
        int id;
        // Text that is not an integer shows text 603 and sends nothing.
        if (!int.TryParse(m_IdInput.text.Trim(), out id))
        {
            m_TipLabel.text = Globals.Instance.LangManager.GetString(603);
            return;
        }
        // Only the request is sent here; success or refusal comes back as notice 2 or 3 in
        // Refresh.
        NetSender.Instance.SendAddConcernCmd(id);
        Globals.Instance.DataAnalysisManager.CollectInviteFriendByID(id);
        m_IdInput.text = string.Empty;
    }

    public void OnMessageBtnClick()
    {
        Globals.Instance.GUIListener.OnSoicalMsgUIShow();
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
