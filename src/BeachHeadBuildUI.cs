using UnityEngine;

/// <summary>
/// One beach-head building (GUI/BeachHead/BeachHeadBuildUI), the cards deployed in it and the
/// bonus they give to every card.
/// </summary>
public class BeachHeadBuildUI : CommonUI
{
    public enum BuildType
    {
        BT_Training,
        BT_Barrack,
        BT_Ordnance,
        BT_Council,
        BT_Mine,
    }

    // Bonus of a building: per card deployed, plus per level of those cards.
    public const float BuffPerCard = 0.01f;
    public const float BuffPerLevel = 0.001f;

    public UILabel m_TitleLabel;
    public UILabel m_CardsLabel;
    public UILabel m_BuffLabel;

    private BuildType m_BuildType = BuildType.BT_Training;

    // Bonus a building adds to every card's stats (UIMainPage adds it to the power factors).
    public static float GetBaseBuffValue(BuildType type)
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        if (player == null || type == BuildType.BT_Mine)
        {
            return 0f;
        }
        PlayerPropertyCard cardPro = player.m_property.m_CardPro;
        float value = 0f;
        foreach (int instId in player.m_property.m_BeachHeadPro.GetBuildCards(type))
        {
            CardInfo card = cardPro.GetCard(instId);
            if (card != null)
            {
                value += BuffPerCard + BuffPerLevel * card.level;
            }
        }
        return value;
    }

    public void InitData(BuildType type)
    {
        Utility.DebugLog("BeachHeadBuildUI.InitData " + type);
        m_BuildType = type;
        LangManager lang = Globals.Instance.LangManager;
        PlayerPropertyBeachHead bh = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_BeachHeadPro;
        m_TitleLabel.text = lang.GetString(720 + (int)type);
        m_CardsLabel.text = BeachHeadBaseUI.CardsText(bh.GetBuildCards(type));
        m_BuffLabel.text = lang.GetStringWithArgs(727, Mathf.RoundToInt(GetBaseBuffValue(type) * 1000f) / 10f + "%");
    }

    public void OnSelectCardClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadSelectCardUIShow(m_BuildType);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
