using UnityEngine;

/// <summary>
/// Reward panel shown after the result panel (GUI/BattleBalanceUI). GUIListener.DoBattleBalance
/// waits until m_BattleBalanceShow reports false; the confirm button reports it.
/// </summary>
public class BattleBalanceUI : MonoBehaviour
{
    public delegate void OnBattleBalanceShow(bool bShow);

    [HideInInspector]
    public OnBattleBalanceShow m_BattleBalanceShow;

    public void InitData(myth.RewardProto info, int level, int exp, int energy, bool isWin)
    {
        Utility.DebugLog("BattleBalanceUI.InitData level:" + level + " exp:" + exp + " energy:" + energy + " win:" + isWin);
    }

    public void OnConfirmClick()
    {
        if (m_BattleBalanceShow != null)
        {
            m_BattleBalanceShow(false);
        }
    }
}
