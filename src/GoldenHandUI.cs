using UnityEngine;
using System.Collections;

/// <summary>
/// Gold exchange popup (GUI/GoldenHandUI): GoldCost gold buys the silver of the player's level
/// (lvGolds times other-data 14), up to other-data 15 times a day. The exchange button asks the
/// server; its reply (NetReceiver.GoldExchange) stores the new daily count and runs showSuccess,
/// which shows the success mark for a moment and refreshes the labels.
/// </summary>
public class GoldenHandUI : MonoBehaviour
{
    public const int GoldCost = 10;

    public UILabel m_CountLabel;
    public UILabel m_CostLabel;
    public UILabel m_SilverLabel;
    public GameObject m_SuccessMark;

    public void init()
    {
        m_SuccessMark.SetActiveRecursively(false);
        PlayerPropertyMain mainPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
        m_CountLabel.text = mainPro.m_GoldExchangeCount + "/" + MaxTimes();
        m_CostLabel.text = GoldCost.ToString();
        m_SilverLabel.text = SilverOfLevel(mainPro.m_level).ToString();
    }

    static int MaxTimes()
    {
        OthersData data = Globals.Instance.OtherDataManager.GetOtherData(15);
        return data != null ? (int)data.m_Value : 10;
    }

    static int SilverOfLevel(int level)
    {
        OthersData data = Globals.Instance.OtherDataManager.GetOtherData(14);
        return (int)(Globals.Instance.OtherDataManager.GetGoldsByLevel(level) * (data != null ? data.m_Value : 1f));
    }

    public void OnExchangeClick()
    {
        PlayerPropertyMain mainPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
        if (mainPro.m_GoldExchangeCount >= MaxTimes())
        {
            Utility.DebugLog("GoldenHandUI: no exchanges left today");
            return;
        }
        if (mainPro.m_gold1 + mainPro.m_gold2 < GoldCost)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.GoldNotEnough, null);
            return;
        }
        NetSender.Instance.SendGoldExchangeCmd();
    }

    public IEnumerator showSuccess()
    {
        Utility.DebugLog("GoldenHandUI.showSuccess");
        init();
        m_SuccessMark.SetActiveRecursively(true);
        yield return new WaitForSeconds(1.0f);
        m_SuccessMark.SetActiveRecursively(false);
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
