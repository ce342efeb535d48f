/*
 * Converts tab-separated table listings into protobuf data files. Main picks each .txt whose name
 * matches a class m.<name> in this assembly and calls Write<T> for it by reflection. Write maps
 * the header names to public fields and fills a new row object per line through Parse. It appends
 * each row length-prefixed, then reads the bytes back through ProtoData<T> to report the row
 * count. The exit code is 1 when no table was written.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using ProtoBuf;

// Usage: dotnet run --project tools/ProtoDataGen [-- <ClientProto folder>]
// Each <table>.txt listing (tab-separated; first line the field names of class m.<table>; one row a
// line; "\n" in a cell for a line break; missing trailing cells empty) becomes <table>.protodata:
// the rows, each written with a Base128 length prefix, as ProtoData<T> reads them.
static class Program
{
	static int Main(string[] args)
	{
		string dir = args.Length > 0 ? args[0] : FindDir();
		string[] files = Directory.GetFiles(dir, "*.txt");
		// Ordinal sorting keeps the processing and console order the same on every machine.
		Array.Sort(files, StringComparer.Ordinal);
		int done = 0;
		foreach (string txt in files)
		{
			string table = Path.GetFileNameWithoutExtension(txt);
			Type type = typeof(Program).Assembly.GetType("m." + table);
			// A listing without a matching class is skipped without a message.
			if (type == null)
			{
				continue;
			}
			string outPath = Path.ChangeExtension(txt, ".protodata");
			// Reflection is needed because the row type is only known at run time.
			int rows = (int)typeof(Program).GetMethod("Write", BindingFlags.NonPublic | BindingFlags.Static)
				.MakeGenericMethod(type).Invoke(null, new object[] { txt, outPath });
			Console.WriteLine(table + ": " + rows + " rows");
			done++;
		}
		Console.WriteLine(done + " tables written in " + dir);
		return done > 0 ? 0 : 1;
	}

	static string FindDir()
	{
		string d = Directory.GetCurrentDirectory();
		// Walks up through the parent folders; GetDirectoryName returns null past the root, which
		// ends the search.
		while (d != null && !Directory.Exists(Path.Combine(d, "src/Resources/ClientProto")))
		{
			d = Path.GetDirectoryName(d);
		}
		if (d == null)
		{
			throw new DirectoryNotFoundException("src/Resources/ClientProto");
		}
		return Path.Combine(d, "src/Resources/ClientProto");
	}

	static int Write<T>(string txt, string outPath) where T : new()
	{
		string[] lines = File.ReadAllLines(txt);
		string[] names = lines[0].Split('\t');
		FieldInfo[] fields = new FieldInfo[names.Length];
		for (int c = 0; c < names.Length; c++)
		{
			fields[c] = typeof(T).GetField(names[c]);
			if (fields[c] == null)
			{
				throw new Exception(txt + ": no field " + names[c] + " in " + typeof(T).Name);
			}
		}
		using (MemoryStream ms = new MemoryStream())
		{
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Length == 0)
				{
					continue;
				}
				string[] cells = lines[i].Split('\t');
				// Short rows are padded with null cells, which Parse treats as empty.
				if (cells.Length < names.Length)
				{
					Array.Resize(ref cells, names.Length);
				}
				if (cells.Length > names.Length)
				{
					throw new Exception(txt + ":" + (i + 1) + ": " + cells.Length + " cells, " + names.Length + " fields");
				}
				T row = new T();
				for (int c = 0; c < cells.Length; c++)
				{
					fields[c].SetValue(row, Parse(fields[c].FieldType, cells[c]));
				}
				// Field number 0 writes the Base128 length prefix alone before each row.
				Serializer.SerializeWithLengthPrefix(ms, row, PrefixStyle.Base128, 0);
			}
			byte[] bytes = ms.ToArray();
			File.WriteAllBytes(outPath, bytes);
			// Counting through ProtoData<T> checks that the written bytes read back.
			return new ProtoData<T>(bytes).Count;
		}
	}

	static object Parse(Type t, string cell)
	{
		if (cell == null)
		{
			cell = "";
		}
		if (t == typeof(string))
		{
			// Strings never fall back to a default: an empty cell stays "", and a literal
			// backslash-n becomes a line break.
			return cell.Replace("\\n", "\n");
		}
		if (cell.Length == 0)
		{
			// An empty cell gives the type's default, so 0 for int and float.
			return Activator.CreateInstance(t);
		}
		if (t == typeof(int))
		{
			return int.Parse(cell, CultureInfo.InvariantCulture);
		}
		if (t == typeof(float))
		{
			return float.Parse(cell, CultureInfo.InvariantCulture);
		}
		// Any field type other than string, int and float stops the run.
		throw new Exception("field type " + t.Name);
	}
}
