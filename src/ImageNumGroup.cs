/*
 * Shows an integer as digit sprites. Setting m_Num formats the value, grows a pooled list of child
 * UISprites to the needed length, gives each sprite one character and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A number drawn as a row of digit sprites (m_Prefix + digit), centred on this object, m_Space apart.
/// </summary>
public class ImageNumGroup : MonoBehaviour
{
    public UIAtlas m_Atlas;
    public string m_Prefix = string.Empty;
    public float m_Space = 20f;

    private int m_Value = 0;
    private List<UISprite> m_Digits = new List<UISprite>();

    public int m_Num
    {
        get { return m_Value; }
        set
        {
            m_Value = value;
            string digits = value.ToString();
            // Sprites are only ever added, never removed; when the number gets shorter, the extra
            // ones are deactivated and reused later.
            while (m_Digits.Count < digits.Length)
            {
                m_Digits.Add(NGUITools.AddSprite(gameObject, m_Atlas, string.Empty));
            }
            for (int i = 0; i < m_Digits.Count; i++)
            {
                bool bShow = i < digits.Length;
                m_Digits[i].gameObject.SetActive(bShow);
                if (bShow)
                {
                    // Each character, including the leading minus of a negative value, becomes
                    // m_Prefix followed by that character.
                    m_Digits[i].spriteName = m_Prefix + digits[i];
                    // Positions are centred on zero: three digits with m_Space 20 land at x -20, 0
                    // and 20.
                    m_Digits[i].transform.localPosition = new Vector3((i - (digits.Length - 1) * 0.5f) * m_Space, 0, 0);
                }
            }
        }
    }
}
