/*
 * Copies card-draw activity data from myth protos into plain objects, orders activities and card
 * bags by priority, and builds the objects the game starts from.
 */
using UnityEngine;
using System.Collections;

public class CardDrawDiscountInfo
{
	public int discountID;
	public long startTime;
	public long endTime;
	
	public void SetDiscountInfo(myth.CardDrawDiscountProto info)
	{
		discountID = info.discountId;
		startTime = info.startTime;
		endTime = info.endTime;
	}
}

public class CardDrawAddCardItemInfo
{
	public int cardID;
	public int type;
	
	public void SetItemInfo(myth.CardDrawAddCardItemProto info)
	{
		cardID = info.cardId;
		type = info.type;
	}
}

public class CardDrawAddCardInfo
{
	public long startTime;
	public long endTime;
	public System.Collections.Generic.List<CardDrawAddCardItemInfo> items = new System.Collections.Generic.List<CardDrawAddCardItemInfo>();
	
	/// <summary>
	/// Appends to items without clearing the list, so a second call keeps the earlier entries
	/// alongside the new ones.
	/// </summary>
	public void SetCardInfo(myth.CardDrawAddCardProto info)
	{
		int count = info.cardItems.Count;
		for (int i = 0; i < count; i ++)
		{
			CardDrawAddCardItemInfo itemInfo = new CardDrawAddCardItemInfo();
			itemInfo.SetItemInfo(info.cardItems[i]);
			items.Add(itemInfo);
		}
		
		startTime = info.startTime;
		endTime = info.endTime;
	}
}

public class CardDrawActivityInfo
{
	public int cardDrawID;
	public int priority;
	
	public CardDrawDiscountInfo discountInfo = new CardDrawDiscountInfo();
	public CardDrawAddCardInfo cardInfo = new CardDrawAddCardInfo();
	
	/// <summary>
	/// Fills the nested discount and add-card objects created with this instance rather than
	/// replacing them.
	/// </summary>
	public void SetActivityInfo(myth.CardDrawActivityProto info)
	{
		cardDrawID = info.cardDrawId;
		priority = info.priority;
		
		discountInfo.SetDiscountInfo(info.discountInfo);
		cardInfo.SetCardInfo(info.addCardInfo);
	}
}

public class CompareDrawCard : System.Collections.Generic.IComparer<CardDrawActivityInfo>
{
	public int Compare(CardDrawActivityInfo info1, CardDrawActivityInfo info2)
	{
		// Ascending: priority 1 sorts before priority 3.
		if (info1.priority < info2.priority) return -1;
		else if (info1.priority > info2.priority) return 1;
		return 0;
	}
}

public class CompareCardBag : System.Collections.Generic.IComparer<CardBagData>
{
    public int Compare(CardBagData info1, CardBagData info2)
    {
        // Descending, the reverse of CompareDrawCard: a bag with m_priority 3 sorts before one
        // with 1.
        if (info1.m_priority < info2.m_priority)
        {
            return 1;
        }
        else if (info1.m_priority > info2.m_priority)
        {
            return -1;
        }
        return 0;
    }
}

/// <summary>
/// The start class: builds what the start scene held, the Globals object with its managers, the
/// UI root with "Anchor" and "MainBackground", the GUIListener and the login screen.
/// </summary>
public class StartUpScene : MonoBehaviour
{
	void Awake()
	{
		// Globals is created first because every later step goes through Globals.Instance.
		GameObject globalsObj = new GameObject("Globals");
		globalsObj.AddComponent<Globals>();

		GameObject uiRoot = new GameObject("UI Root");
		GameObject anchor = new GameObject("Anchor");
		anchor.transform.parent = uiRoot.transform;
		GameObject mainBg = new GameObject("MainBackground");
		mainBg.transform.parent = uiRoot.transform;

		// The listener lives on the UI root and is stored on Globals before CreateLoginUI is
		// called, so the login step can reach it there.
		GUIListener listener = uiRoot.AddComponent<GUIListener>();
		listener.MainBackground = mainBg;
		Globals.Instance.GUIListener = listener;
		Globals.Instance.CreateLoginUI();
		Utility.DebugLog("StartUpScene ready", this);
	}
}
