using UnityEngine;

/// <summary>
/// Row for one stage of a section in BattleUI. A click records the stage for auto battle and hands
/// the row to m_OnBattleClick (the host then lists the helpers).
/// </summary>
public class ItemBattle : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel StateLabel;

    public int m_StageID;
    public int m_State;
    public bool m_bBig;

    public delegate void OnBattleClick(ItemBattle item);
    public OnBattleClick m_OnBattleClick;
    public delegate void OnNewGuideClick();
    public OnNewGuideClick m_OnNewGuideClick;

    public void SetData(int stageID, string name, string statestr, int state, bool bBig)
    {
        m_StageID = stageID;
        m_State = state;
        m_bBig = bBig;
        NameLabel.text = name;
        StateLabel.text = statestr;
    }

    public void OnClick()
    {
        if (m_OnNewGuideClick != null)
        {
            m_OnNewGuideClick();
            return;
        }
        // A state of 1 is a locked stage.
        if (m_State == 1)
        {
            return;
        }
        AutoBattleManager abm = Globals.Instance.AutoBattleManager;
        abm.battleStageID = m_StageID;
        abm.itembattle = this;
        Utility.DebugLog(">>>>auto battle save stageid:" + m_StageID, this);

        if (m_OnBattleClick != null)
        {
            m_OnBattleClick(this);
        }
    }
}
