using UnityEngine;

/// <summary>
/// Popup for the cumulative sign-in reward (GUI/AccumulateLoginUI), shown over the main page.
/// The reward button asks the server; its reply (AccumulateLoginReward) closes the popup.
/// </summary>
public class AccumulateLoginUI : MonoBehaviour
{
    public void Init()
    {
        Utility.DebugLog("AccumulateLoginUI.Init");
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
