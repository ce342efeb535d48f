using System.Collections.Generic;
using System.IO;
using ProtoBuf;

/// <summary>
/// Rows of a config table, read from the bytes of a .protodata file: protobuf rows of T, each
/// preceded by its length as a Base128 varint (tools/ProtoDataGen writes them). Rows keep file order.
/// </summary>
public class ProtoData<T>
{
	private List<T> m_Rows;

	public ProtoData(byte[] bytes)
	{
		using (MemoryStream ms = new MemoryStream(bytes))
		{
			m_Rows = new List<T>(Serializer.DeserializeItems<T>(ms, PrefixStyle.Base128, 0));
		}
	}

	public int Count
	{
		get { return m_Rows.Count; }
	}

	public T this[int index]
	{
		get { return m_Rows[index]; }
	}
}
