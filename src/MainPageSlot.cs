/*
 * Opens the card bag from a main page slot, choosing main-card selection for slot 0 and member
 * selection otherwise; when a guide callback is set, it opens with true and then runs that
 * callback.
 */
using UnityEngine;

public class MainPageSlot : MonoBehaviour 
{
	public int slot = 0;								// cardslot
	public int m_InstID;
	
	void Start()
	{
	}
	
	void Update()
	{
	}

	public delegate void OnNewGuideClick();
	public OnNewGuideClick m_OnNewGuideClick;
	
	public void OnClick()
	{
		CardBagUI.BagType type = CardBagUI.BagType.BT_SelectMainCard;
		if (slot != 0)
		{
			type = CardBagUI.BagType.BT_SelectMember;
		}

		if (m_OnNewGuideClick == null) 
		{
			Globals.Instance.GUIListener.OnCardBagUIShow(type);
		}
		else
		{
			Globals.Instance.GUIListener.OnCardBagUIShow(type, true);
		}
		if (m_OnNewGuideClick != null)
		{
			m_OnNewGuideClick();
			
		}

	}
}
