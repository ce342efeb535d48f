using UnityEngine;
using System.Collections;

/// <summary>
/// Gold exchange popup (GUI/GoldenHandUI). The exchange button asks the server; its reply
/// (NetReceiver.GoldExchange) stores the new daily count and runs showSuccess, which shows the
/// success mark for a moment and refreshes the count.
/// </summary>
public class GoldenHandUI : MonoBehaviour
{
    public UILabel m_CountLabel;
    public GameObject m_SuccessMark;

    public void init()
    {
        m_SuccessMark.SetActiveRecursively(false);
        PlayerPropertyMain mainPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
        m_CountLabel.text = mainPro.m_GoldExchangeCount.ToString();
    }

    public void OnExchangeClick()
    {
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
