/*
 * Protocol-buffer mine report: own income, an hourly rate, and a list of OccupyItemProto entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class MineIncomeProto
	{
		[ProtoMember(1)] public int income;	// own silver ready to harvest
		[ProtoMember(2)] public int perHour;
		[ProtoMember(3)] public List<OccupyItemProto> capes = new List<OccupyItemProto>();
	}
}
