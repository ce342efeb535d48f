using UnityEngine;
using System.Collections;

/// <summary>
/// Short notice over everything (GUI/TipSpeedUp). The text is language string
/// LangBase + (int)type; the notice closes itself after m_ShowTime seconds or on a click.
/// </summary>
public class TipSpeedUp : MonoBehaviour
{
    public enum TipSpeedupType
    {
        SpeedupNeedUsrLv30,
        SpeedupNeedVip1,
        SpeedupNeedVip6,
        PleaseSelectMaterial,
        EquipRefineFull,
        EquipStrengthFull,
        SelectMaterialFull,
        NoDressCanNotRefine,
        NoDressCanNotStrength,
        DiamondLvMax,
        CanNotUpDiamond,
    }

    public const int LangBase = 330;

    public UILabel m_TipLabel;
    public float m_ShowTime = 2.0f;

    private TipSpeedupType m_Type;

    public void init(TipSpeedupType type)
    {
        m_Type = type;
        m_TipLabel.text = Globals.Instance.LangManager.GetString(LangBase + (int)type);
        Utility.DebugLog("TipSpeedUp " + type + ": " + m_TipLabel.text);
        StartCoroutine(DoAutoClose());
    }

    IEnumerator DoAutoClose()
    {
        yield return new WaitForSeconds(m_ShowTime);
        Destroy(gameObject);
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
