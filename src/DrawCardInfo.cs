/*
 * Forwards an NGUI click on a drawn item's icon to m_OnCardClick with the item's index, and does
 * nothing if no handler is set.
 */
using UnityEngine;
using myth;

public class DrawCardInfo : MonoBehaviour {

    public delegate void OnCardClick(int index);
    public int index;
    public OnCardClick m_OnCardClick;

    void Start()
    {
    }

    void Update()
    {

    }

    public void OnClick()
    {
        if (m_OnCardClick != null)
        {
            m_OnCardClick(index);
        }
    }
}
