using UnityEngine;

/// <summary>
/// A tab button: isPressed shows the pressed or the normal sprite on its target.
/// </summary>
public class ImageButtonController : MonoBehaviour
{
    public UISprite target;
    public string normalSprite = string.Empty;
    public string pressedSprite = string.Empty;

    private bool m_bPressed = false;

    public bool isPressed
    {
        get { return m_bPressed; }
        set
        {
            m_bPressed = value;
            if (target == null)
                target = GetComponentInChildren<UISprite>();
            if (target != null)
                target.spriteName = m_bPressed ? pressedSprite : normalSprite;
        }
    }
}
