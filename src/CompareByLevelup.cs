using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders cards for the level-up list so that, after the caller reverses the sorted list, cards that
/// can still level come first, then higher star, higher level, higher diamond level.
/// </summary>
public class CompareByLevelup : IComparer<CardInfo>
{
	public CompareByLevelup ()
	{
		
	}
	
	public int Compare(CardInfo info1, CardInfo info2) 
	{
		CardData cd1 = Globals.Instance.CardManager.GetCardData(info1.id);
		CardData cd2 = Globals.Instance.CardManager.GetCardData(info2.id);
		// A card with no data sorts last after the reverse.
		if (cd1 == null || cd2 == null)
		{
			return (cd1 == null ? 0 : 1) - (cd2 == null ? 0 : 1);
		}
		int ret = (info1.level < cd1.m_MaxLevel ? 1 : 0) - (info2.level < cd2.m_MaxLevel ? 1 : 0);
		if (ret == 0)
			ret = cd1.m_StarLevel - cd2.m_StarLevel;
		if (ret == 0)
			ret = info1.level - info2.level;
		if (ret == 0)
			ret = info1.diamondLevel - info2.diamondLevel;
		if (ret == 0)
			ret = info2.instId - info1.instId;
		return ret;
	}
}
