/*
 * Enumeration giving the card and item reward kinds the fixed values 0 and 1.
 */
namespace myth
{
	public enum RewardItemType
	{
		RIT_Card = 0,
		RIT_Item = 1,
	}
}
