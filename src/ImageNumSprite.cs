using UnityEngine;

/// <summary>
/// One digit drawn as a sprite: setting m_Num shows sprite m_Prefix + digit.
/// </summary>
public class ImageNumSprite : MonoBehaviour
{
    public UISprite m_Sprite;
    public string m_Prefix = string.Empty;

    private int m_Value = 0;

    public int m_Num
    {
        get { return m_Value; }
        set
        {
            m_Value = value;
            if (m_Sprite == null)
                m_Sprite = GetComponentInChildren<UISprite>();
            if (m_Sprite != null)
                m_Sprite.spriteName = m_Prefix + value;
        }
    }
}
