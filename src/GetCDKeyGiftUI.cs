using UnityEngine;

/// <summary>
/// Gift code popup (GUI/GetCDKeyGiftUI), opened from the settings rows. Confirm sends the typed
/// code; the server's answer comes back through SendCDKeyCallback, which shows the result.
/// </summary>
public class GetCDKeyGiftUI : MonoBehaviour
{
    public const int LangCodeOk = 360;
    public const int LangCodeError = 361;

    public UIInput m_CodeInput;
    public UILabel m_ResultLabel;

    public void init()
    {
        m_ResultLabel.text = string.Empty;
    }

    public void OnConfirmClick()
    {
        string code = m_CodeInput.text != null ? m_CodeInput.text.Trim() : string.Empty;
        if (code.Length > 0)
        {
            NetSender.Instance.SendGetCoupon(code);
        }
    }

    public void SendCDKeyCallback(bool bSuccess)
    {
        m_ResultLabel.text = Globals.Instance.LangManager.GetString(bSuccess ? LangCodeOk : LangCodeError);
        Utility.DebugLog("GetCDKeyGiftUI result:" + bSuccess);
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
