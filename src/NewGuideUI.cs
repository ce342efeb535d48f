using UnityEngine;

/// <summary>
/// Tutorial overlay (GUI/NewGuideUI). It shows the hint of the current step (language ids from
/// HintBase) over the main page, which it opens at login; the server moves the tutorial on (NetReceiver calls Init at login and StepChange on
/// each change; step 0 removes the overlay). OnStep reports that the player finished the shown
/// step by asking for the next one: from nextBtn, or on the step whose target is the first member
/// slot of the main page, from that slot's m_OnNewGuideClick (the only slot that takes clicks
/// during the tutorial).
/// </summary>
public class NewGuideUI : MonoBehaviour
{
    public const int HintBase = 479;
    public const int StepCount = 4;
    public const int SlotStep = 2;

    public UILabel m_StepLabel;
    public GameObject nextBtn;

    private int m_Step = 0;

    public void Init(int step)
    {
        Utility.DebugLog("NewGuideUI.Init step:" + step);
        // At login the tutorial, not NetReceiver, opens the main page, in its tutorial layout.
        GUIListener ui = Globals.Instance.GUIListener;
        if (ui.mainPageUI == null)
        {
            ui.EnterMainUI(true);
            ui.OnFirstMainPageShow(UIMainPage.MainPageType.MPT_MainPage, true);
        }
        SetStep(step);
    }

    public void StepChange(int step)
    {
        Utility.DebugLog("NewGuideUI.StepChange step:" + step);
        SetStep(step);
    }

    public void OnStep()
    {
        Utility.DebugLog("NewGuideUI.OnStep step:" + m_Step);
        NetSender.Instance.SendGuideNext(m_Step + 1);
    }

    void Update()
    {
        // The main page builds its slots over a few frames, so the hook is set once they exist.
        HookSlot(m_Step == SlotStep);
    }

    void OnDestroy()
    {
        HookSlot(false);
    }

    private void SetStep(int step)
    {
        m_Step = step;
        m_StepLabel.text = step >= 1 && step <= StepCount ? Globals.Instance.LangManager.GetString(HintBase + step) : "";
        nextBtn.SetActive(step != SlotStep);
        HookSlot(step == SlotStep);
    }

    private void HookSlot(bool bHook)
    {
        if (Globals.Instance == null || Globals.Instance.GUIListener == null)
        {
            return;
        }
        UIMainPage page = Globals.Instance.GUIListener.mainPageUI;
        if (page == null || page.m_Slots == null || page.m_Slots.Length < 2 || page.m_Slots[1] == null)
        {
            return;
        }
        MainPageSlot slot = page.m_Slots[1].GetComponent<MainPageSlot>();
        if (slot != null)
        {
            slot.m_OnNewGuideClick = bHook ? new MainPageSlot.OnNewGuideClick(OnStep) : null;
        }
    }
}
