using UnityEngine;

/// <summary>
/// Modal tip (GUI/TipsUI), opened by GUIListener.OnTipsUIShow/OnMyTipsUIShow, which keep it in
/// tipsUI and drop new tips while it is open. The text is language string LangBase + (int)type,
/// formatted with the args. A question shows the confirm and return buttons; a notice shows only
/// the return button (its OK). Each button releases GUIListener.tipsUI, destroys the tip and then
/// runs the handler the caller set (m_OnConfirmClick / m_OnReturnClick), so the handler may open
/// the next tip.
/// </summary>
public class TipsUI : MonoBehaviour
{
    public enum TipType
    {
        QuitGame,
        LoginNetError,
        LoginError,
        WarningSelectService,
        GetCard,
        GetEquip,
        WarningEquipUp,
        WarningDebrisCombin,
        WarningDiamondLvup,
        SilverNotEnough,
        GoldNotEnough,
        BuyEnergyFree,
        BuyEnergyCost,
        BuyEnergyNoTimes,
        PvPEnterLevelLimit,
        BeachHeadFuncUnlock,
        AutoBattleNeedVip,
        CardMaxTransform,
        CardMaxLevelToTransform,
        MailRemove,
        IAPTip,
    }

    public delegate void OnTipsClick();

    public const int LangBase = 300;
    public const string ConfirmBtnName = "confirmBtn";
    public const string ReturnBtnName = "returnBtn";

    public UILabel m_TipLabel;

    [HideInInspector]
    public OnTipsClick m_OnConfirmClick;
    [HideInInspector]
    public OnTipsClick m_OnReturnClick;

    private TipType m_TipType;

    public void Init(TipType type, string[] args)
    {
        m_TipType = type;
        SetText(args);
        ShowButton(ConfirmBtnName, IsQuestion(type));
        ShowButton(ReturnBtnName, true);
    }

    public void SetGetCardData(int cardID, int starLevel, int maxStarLevel)
    {
        CardData data = Globals.Instance.CardManager.GetCardData(cardID);
        string name = data != null ? data.m_CardName : cardID.ToString();
        SetText(new string[] { name, starLevel.ToString(), maxStarLevel.ToString() });
    }

    public void SetGetEquipData(int equipID)
    {
        EquipData data = Globals.Instance.EquipManager.GetEquipData(equipID);
        string name = data != null ? data.m_EquipName : equipID.ToString();
        SetText(new string[] { name });
    }

    public void OnConfirmClick()
    {
        Close(m_OnConfirmClick);
    }

    public void OnReturnClick()
    {
        Close(m_OnReturnClick);
    }

    private void Close(OnTipsClick onClick)
    {
        GUIListener listener = Globals.Instance.GUIListener;
        if (listener.tipsUI == this)
        {
            listener.tipsUI = null;
        }
        Destroy(gameObject);
        if (onClick != null)
        {
            onClick();
        }
    }

    private void SetText(string[] args)
    {
        int id = LangBase + (int)m_TipType;
        LangManager lang = Globals.Instance.LangManager;
        m_TipLabel.text = (args != null && args.Length > 0) ? lang.GetStringWithArgs(id, args) : lang.GetString(id);
        Utility.DebugLog("TipsUI " + m_TipType + ": " + m_TipLabel.text);
    }

    private void ShowButton(string childName, bool bShow)
    {
        Transform t = transform.Find(childName);
        if (t != null)
        {
            t.gameObject.SetActiveRecursively(bShow);
        }
    }

    // Tips that ask the player to choose; the others only inform.
    private static bool IsQuestion(TipType type)
    {
        switch (type)
        {
            case TipType.QuitGame:
            case TipType.WarningEquipUp:
            case TipType.WarningDebrisCombin:
            case TipType.WarningDiamondLvup:
            case TipType.BuyEnergyFree:
            case TipType.BuyEnergyCost:
            case TipType.CardMaxLevelToTransform:
            case TipType.MailRemove:
                return true;
        }
        return false;
    }
}
