using UnityEngine;

/// <summary>
/// Base of the full-screen UIs that GUIListener keeps in GlobalObj. Before a screen is replaced,
/// GUIListener sets m_OnCommonUIClose and calls OnClose; the screen reports through the delegate
/// when its close is done, and only then is it destroyed.
/// </summary>
public class CommonUI : MonoBehaviour
{
    public delegate void OnCommonUIClose(bool bFinish);

    [HideInInspector]
    public OnCommonUIClose m_OnCommonUIClose;

    // Screens without a close animation report at once.
    public virtual void OnClose()
    {
        if (m_OnCommonUIClose != null)
        {
            m_OnCommonUIClose(true);
        }
    }
}
