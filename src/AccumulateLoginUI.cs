using UnityEngine;

/// <summary>
/// Popup for the cumulative sign-in reward (GUI/AccumulateLoginUI), shown over the main page. Rows
/// (GUI/Active/ItemReward) list the adduploginGiftConfig rewards: taken, ready or not reached. The
/// reward button asks the server for the ready ones; its reply (AccumulateLoginReward) closes it.
/// </summary>
public class AccumulateLoginUI : MonoBehaviour
{
    public GameObject m_Grid;
    public UILabel m_InfoLabel;
    public UIButton getRewardBtn;

    public void Init()
    {
        Utility.DebugLog("AccumulateLoginUI.Init");
        LangManager lang = Globals.Instance.LangManager;
        ContSignInfo sign = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_ContSign;
        AccumulateLoginGiftData[] gifts = Globals.Instance.ActiveManager.m_AccuLoginGiftData;
        int reached = 0;
        foreach (AccumulateLoginGiftData g in gifts)
        {
            if (g.days <= sign.m_CumulateNum) reached++;
        }
        // The rewards still to take are the last m_CumulateRewardNum of those reached.
        int taken = reached - sign.m_CumulateRewardNum;
        m_InfoLabel.text = lang.GetStringWithArgs(464, sign.m_CumulateNum.ToString());
        for (int i = 0; i < gifts.Length; i++)
        {
            AccumulateLoginGiftData g = gifts[i];
            GameObject go = Instantiate(Resources.Load("GUI/Active/ItemReward")) as GameObject;
            go.name = "accuLogin" + i;
            go.transform.parent = m_Grid.transform;
            go.transform.localScale = Vector3.one;
            string desc = ItemReward.RewardText(g.silver, g.gold, 0, 0, new VipGiftData.RewardData[] { g.rewardCard });
            string state = lang.GetString(i < taken ? 452 : (i < reached ? 475 : 466));
            go.GetComponent<ItemReward>().SetData(i, lang.GetStringWithArgs(465, g.days.ToString()), desc, state, false);
        }
        getRewardBtn.isEnabled = sign.m_CumulateRewardNum > 0;
    }

    public void OnGetRewardClick()
    {
        NetSender.Instance.SendAccumulateLoginReward();
    }

    public void AccumulateLoginReward()
    {
        Utility.DebugLog("AccumulateLoginUI.AccumulateLoginReward");
        Destroy(gameObject);
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
