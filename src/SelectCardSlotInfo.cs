/*
 * Holds the ids of a selectable card slot and, when clicked, passes them to m_OnSelectCard, but
 * only if a callback is set and m_CardID is not -1.
 */
using UnityEngine;

public class SelectCardSlotInfo : MonoBehaviour
{
    public int id = -1;
    public int m_CardID = -1;
    public int m_FinalCardID = -1;
    public int m_Slot = -1;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        if (this.m_OnSelectCard != null && this.m_CardID != -1)
        {
            m_OnSelectCard(id, m_CardID, m_FinalCardID, m_Slot);            
        }
    }

    public delegate void OnSelectCard(int id, int cardID, int finalID, int slot);

    public OnSelectCard m_OnSelectCard;
}
