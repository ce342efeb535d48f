/*
 * Protobuf-net contract for one stage row.
 */
using ProtoBuf;

namespace m
{
	// Stage (stageType 0 normal, 1 big, 2 activity).
	[ProtoContract]
	public class StageConfig
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public int stageType;
		[ProtoMember(3)] public int sectionId;
		[ProtoMember(4)] public string sectionName = "";
		[ProtoMember(5)] public string name = "";
		/// <summary>
		/// sceneID is held as a string, while every other id in this row is an int.
		/// </summary>
		[ProtoMember(6)] public string sceneID = "";
		[ProtoMember(7)] public int energy;
		[ProtoMember(8)] public int battles;
	}
}
