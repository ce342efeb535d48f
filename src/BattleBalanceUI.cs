using System.Collections;
using UnityEngine;

/// <summary>
/// Reward panel of a cleared stage (GUI/BattleBalanceUI): silver, exp and items of the stage box.
/// When the stage's exp raised the player's level (level and exp given are those before the
/// rewards), it opens LevelupUI. The confirm button (at once under auto battle) reports through
/// m_BattleBalanceShow, which GUIListener.DoBattleBalance waits for.
/// </summary>
public class BattleBalanceUI : MonoBehaviour
{
    public const int LangSilver = 662;
    public const int LangExp = 663;
    public const int LangItems = 664;

    public delegate void OnBattleBalanceShow(bool bShow);

    [HideInInspector]
    public OnBattleBalanceShow m_BattleBalanceShow;

    public UILabel m_SilverLabel;
    public UILabel m_ExpLabel;
    public UILabel m_ItemLabel;
    public float m_AutoConfirmTime = 1.0f;

    public void InitData(myth.RewardProto info, int level, int exp, int energy, bool isWin)
    {
        Utility.DebugLog("BattleBalanceUI.InitData level:" + level + " exp:" + exp + " energy:" + energy + " win:" + isWin);
        LangManager lm = Globals.Instance.LangManager;
        m_SilverLabel.text = lm.GetStringWithArgs(LangSilver, (info != null ? info.silver : 0).ToString());
        m_ExpLabel.text = lm.GetStringWithArgs(LangExp, (info != null ? info.experience : 0).ToString());
        m_ItemLabel.text = lm.GetStringWithArgs(LangItems, (info != null ? info.items.Count : 0).ToString());
        Globals.Instance.DataAnalysisManager.CollectData_BattleData(RewardData(info));

        // The stage's exp over what the level before it needed: the level rose (the level change may
        // still be on its way, so it is counted here from the level table).
        int newLevel = level;
        int total = exp + (info != null ? info.experience : 0);
        LevelData ld;
        while ((ld = Globals.Instance.LevelManager.GetLevelData(newLevel - 1)) != null && total >= ld.needExp
            && Globals.Instance.LevelManager.GetLevelData(newLevel) != null)
        {
            total -= ld.needExp;
            newLevel++;
        }
        if (newLevel > level)
        {
            Globals.Instance.GUIListener.OnLevelupUIShow(level, newLevel, energy);
        }
        if (Globals.Instance.AutoBattleManager.isEnableAutoBattle())
        {
            StartCoroutine(DoAutoConfirm());
        }
    }

    // The stage's rewards as the battle analytics sends them: silver, gold, items and cards ("id:1_" each, as MailUI).
    public static string[] RewardData(myth.RewardProto info)
    {
        string[] data = { "0", "0", "", "" };
        if (info != null)
        {
            data[0] = info.silver.ToString();
            data[1] = info.gold.ToString();
            foreach (myth.RewardItemProto item in info.items)
                data[item.type == (int)myth.RewardItemType.RIT_Card ? 3 : 2] += item.id + ":1_";
        }
        return data;
    }

    IEnumerator DoAutoConfirm()
    {
        yield return new WaitForSeconds(m_AutoConfirmTime);
        OnConfirmClick();
    }

    public void OnConfirmClick()
    {
        if (m_BattleBalanceShow != null)
        {
            OnBattleBalanceShow report = m_BattleBalanceShow;
            m_BattleBalanceShow = null;
            report(false);
        }
    }
}
