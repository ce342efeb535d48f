using ProtoBuf;

namespace m
{
	// Single game value, read by position.
	[ProtoContract]
	public class othersConfig
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string name = "";
		[ProtoMember(3)] public float Value;
	}
}
