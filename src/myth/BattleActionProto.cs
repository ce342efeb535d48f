using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	// One fighter's turn: its skill, then the hits (or cures) it lands.
	[ProtoContract]
	public class BattleActionProto
	{
		[ProtoMember(1)] public StartSkillProto startSkill;
		[ProtoMember(2)] public bool isCure;
		[ProtoMember(3)] public List<BeEffectProto> effects = new List<BeEffectProto>();
	}
}
