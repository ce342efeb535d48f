/*
 * Protocol-buffer contract for one item row. Strings start as "", so a field missing from the data
 * reads as empty, never null.
 */
using ProtoBuf;

namespace m
{
	// Item definition (needItems "id:n;id:n").
	[ProtoContract]
	public class itemsConfig
	{
		[ProtoMember(1)] public int itemid;
		[ProtoMember(2)] public string itemname = "";
		[ProtoMember(3)] public string itemdesc = "";
		[ProtoMember(4)] public string icon = "";
		[ProtoMember(5)] public string needItems = "";
	}
}
