using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders cards for the transform list so that, after the caller reverses the sorted list, cards
/// ready to transform (a target and max level) come first, then cards with a target, then higher
/// star and higher level.
/// </summary>
public class CompareByTransform : IComparer<CardInfo>
{
	public CompareByTransform ()
	{
		
	}
	
	public int Compare(CardInfo info1, CardInfo info2) 
	{
		CardData cd1 = Globals.Instance.CardManager.GetCardData(info1.id);
		CardData cd2 = Globals.Instance.CardManager.GetCardData(info2.id);
		if (cd1 == null || cd2 == null)
		{
			return (cd1 == null ? 0 : 1) - (cd2 == null ? 0 : 1);
		}
		int ret = Rank(info1, cd1) - Rank(info2, cd2);
		if (ret == 0)
			ret = cd1.m_StarLevel - cd2.m_StarLevel;
		if (ret == 0)
			ret = info1.level - info2.level;
		if (ret == 0)
			ret = info2.instId - info1.instId;
		return ret;
	}

	// 2: can transform now, 1: has a target but is below max level, 0: no target
	int Rank(CardInfo info, CardData cd)
	{
		if (cd.m_ZhuanTargetID == -1)
			return 0;
		return info.level >= cd.m_MaxLevel ? 2 : 1;
	}
}
