/*
 * Protocol-buffer login request carrying one session string.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class LoginProto
	{
		[ProtoMember(1)] public string loginsession;
	}
}
