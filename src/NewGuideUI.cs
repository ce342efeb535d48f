using UnityEngine;

/// <summary>
/// Tutorial overlay (GUI/NewGuideUI). Each step opens its screen in tutorial form, shows its hint
/// (language id HintBase + step) and hooks the one control it waits for; using that control asks
/// the server for the next step (OnStep). NetReceiver calls Init at login and StepChange on each
/// change; step 0 removes the overlay. The steps: the main page (nextBtn), a draw (the server turns
/// it into step 88, which NetReceiver leaves to the draw scene; closing the drawn card goes on),
/// the first member slot of the main page, the card bag it opens (CardBagUI goes on once the member
/// is set), the level-up card list, the quest list and the stage list, whose first section ends the
/// tutorial.
/// </summary>
public class NewGuideUI : MonoBehaviour
{
    public const int HintBase = 479;
    public const int DrawStep = 2;
    public const int DrawnStep = 88;
    public const int SlotStep = 3;
    public const int BagStep = 4;
    public const int LevelupStep = 5;
    public const int QuestStep = 6;
    public const int StageStep = 7;
    public const int StepCount = 7;

    public UILabel m_StepLabel;
    public GameObject nextBtn;

    private int m_Step = 0;
    private Component m_Hooked;

    public void Init(int step)
    {
        Utility.DebugLog("NewGuideUI.Init step:" + step);
        // A draw made before the last logout has left its card in the bag: the tutorial goes on after it.
        if (step == DrawnStep)
        {
            step = DrawStep + 1;
        }
        SetStep(step, true);
    }

    public void StepChange(int step)
    {
        Utility.DebugLog("NewGuideUI.StepChange step:" + step);
        SetStep(step, false);
    }

    public void OnStep()
    {
        Utility.DebugLog("NewGuideUI.OnStep step:" + m_Step);
        NetSender.Instance.SendGuideNext(m_Step + 1);
    }

    void Update()
    {
        // The screens build their controls over a few frames, so the hook is set once the control exists.
        Component target = Target();
        if (target != m_Hooked)
        {
            Hook(m_Hooked, false);
            Hook(target, true);
            m_Hooked = target;
        }
    }

    void OnDestroy()
    {
        Hook(m_Hooked, false);
    }

    private void SetStep(int step, bool bLogin)
    {
        m_Step = step;
        m_StepLabel.text = step >= 1 && step <= StepCount ? Globals.Instance.LangManager.GetString(HintBase + step) : "";
        nextBtn.SetActive(step == 1);
        // The bars come back with each step (a draw turns them off until its list shows again).
        GUIListener ui = Globals.Instance.GUIListener;
        ui.EnterMainUI(true);
        switch (step)
        {
            case 1:
            case SlotStep:
                ui.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, true);
                break;
            case DrawStep:
                ui.OnDrawCardUIShow(null, true);
                break;
            case BagStep:
                // The slot of SlotStep has opened the bag already; a login at this step opens it here.
                if (bLogin)
                {
                    ui.OnCardBagUIShow(CardBagUI.BagType.BT_SelectMember, true);
                }
                break;
            case LevelupStep:
                ui.OnSelectCardLevelupUIShow(-1, -1, SelectCardLevelupUI.SelectCardFromType.CardLevelup, true);
                break;
            case QuestStep:
                ui.OnQuestUIShow(true);
                break;
            case StageStep:
                ui.OnBattleUIShow(true, true);
                break;
        }
    }

    // The control the step waits for, once its screen shows it: the first member slot, or the first row.
    private Component Target()
    {
        GUIListener ui = Globals.Instance != null ? Globals.Instance.GUIListener : null;
        if (ui == null)
        {
            return null;
        }
        switch (m_Step)
        {
            case SlotStep:
                return ui.mainPageUI != null ? ui.mainPageUI.m_Slots[1].GetComponent<MainPageSlot>() : null;
            case LevelupStep:
                return ui.selectCardLvlup != null ? ui.selectCardLvlup.GetComponentInChildren<ItemCardLevelup>() : null;
            case QuestStep:
                return ui.questUI != null ? ui.questUI.GetComponentInChildren<ItemQuestInfo>() : null;
            case StageStep:
                return ui.battleUI != null ? ui.battleUI.GetComponentInChildren<ItemMu>() : null;
        }
        return null;
    }

    // Each control declares its own delegate type for the hook.
    private void Hook(Component control, bool bHook)
    {
        if (control is MainPageSlot)
        {
            ((MainPageSlot)control).m_OnNewGuideClick = bHook ? new MainPageSlot.OnNewGuideClick(OnStep) : null;
        }
        else if (control is ItemCardLevelup)
        {
            ((ItemCardLevelup)control).m_OnNewGuideClick = bHook ? new ItemCardLevelup.OnNewGuideClick(OnStep) : null;
        }
        else if (control is ItemQuestInfo)
        {
            ((ItemQuestInfo)control).m_OnNewGuideClick = bHook ? new ItemQuestInfo.OnNewGuideClick(OnStep) : null;
        }
        else if (control is ItemMu)
        {
            ((ItemMu)control).m_OnNewGuideClick = bHook ? new ItemMu.OnNewGuideClick(OnStep) : null;
        }
    }
}
