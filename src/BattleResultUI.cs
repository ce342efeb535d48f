using UnityEngine;

/// <summary>
/// Win/lose panel at the end of a fight (GUI/BattleResultUI). GUIListener.DoBattleBalance waits
/// until m_BattleResultShow reports false; the confirm button reports it.
/// </summary>
public class BattleResultUI : MonoBehaviour
{
    public delegate void OnBattleResultShow(bool bShow);

    [HideInInspector]
    public OnBattleResultShow m_BattleResultShow;

    private bool m_bWin;

    public void OnShow(bool bWin, int cost)
    {
        Utility.DebugLog("BattleResultUI.OnShow win:" + bWin + " reviveCost:" + cost);
        m_bWin = bWin;
    }

    public void OnShow(bool bWin, int silver, int exp)
    {
        Utility.DebugLog("BattleResultUI.OnShow win:" + bWin + " silver:" + silver + " exp:" + exp);
        m_bWin = bWin;
    }

    public void OnConfirmClick()
    {
        if (m_BattleResultShow != null)
        {
            m_BattleResultShow(false);
        }
    }
}
