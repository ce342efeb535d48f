using UnityEngine;

/// <summary>
/// Tutorial overlay (GUI/NewGuideUI). It shows the current step; the server moves the tutorial on
/// (NetReceiver calls Init at login and StepChange on each change; step 0 removes the overlay).
/// OnStep reports that the player finished the shown step by asking for the next one. The step
/// scripts themselves come with a later issue.
/// </summary>
public class NewGuideUI : MonoBehaviour
{
    public UILabel m_StepLabel;

    private int m_Step = 0;

    public void Init(int step)
    {
        Utility.DebugLog("NewGuideUI.Init step:" + step);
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

    private void SetStep(int step)
    {
        m_Step = step;
        m_StepLabel.text = step.ToString();
    }
}
