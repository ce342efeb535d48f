/*
 * Prints a readable dump of an object graph to a TextWriter using reflection. Nulls, value types
 * and strings print as single values, and enumerables print each of their items. Other objects
 * print one line of public field and property values and then, while nesting allows, a recursive
 * dump of each non-null reference-type member. Each public Write call builds a fresh dumper, so no
 * state carries over between dumps. With the default depth of 0, nested members appear only as
 * "..." or "{ }" placeholders.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;

namespace ProjectM {
	public class ObjectDumper
	{
		
		private TextWriter writer;
		/// <summary>
		/// Column within the current line, advanced only by Write(string) and reset by WriteLine.
		/// Indentation is not counted.
		/// </summary>
		private int pos;
		/// <summary>
		/// Current nesting level, which sets the indent and is compared with depth before
		/// recursing.
		/// </summary>
		private int level;
		private int depth;
		
		private ObjectDumper(int depth)
		{
			this.depth = depth;
		}
		
		public static void Write(object element)
		{
			Write(element, 0);
		}
		
		public static void Write(object element, int depth)
		{
			// Writes to Console.Out when no writer is given.
			Write(element, depth, Console.Out);
		}
		
		public static void Write(object element, int depth, TextWriter log)
		{
			ObjectDumper dumper = new ObjectDumper(depth);
			dumper.writer = log;
			dumper.WriteObject(null, element);
		}
		
		private void Write(string s)
		{
			if (s != null)
			{
				writer.Write(s);
				pos += s.Length;
			}
		}
		
		private void WriteIndent()
		{
			for (int i = 0; i < level; i++) writer.Write("  ");
		}
		
		private void WriteLine()
		{
			writer.WriteLine();
			pos = 0;
		}
		
		/// <summary>
		/// Moves to the next column that is a multiple of 8, with at least two spaces. For example,
		/// pos 5 becomes 7 after the two spaces and 8 after one more, while pos 6 stops at 8.
		/// </summary>
		private void WriteTab()
		{
			Write("  ");
			while (pos % 8 != 0) Write(" ");
		}
		
		private void WriteObject(string prefix, object element)
		{
			// Nulls, value types and strings are leaves printed on their own indented line.
			if (element == null || element is System.ValueType || element is string)
			{
				WriteIndent();
				Write(prefix);
				WriteValue(element);
				WriteLine();
			}
			else
			{
				IEnumerable enumerableElement = element as IEnumerable;
				if (enumerableElement != null)
				{
					foreach (object item in enumerableElement)
					{
						// A nested enumerable (strings excluded) is marked with "..." and expanded
						// only while level is below depth.
						if (item is IEnumerable && !(item is string))
						{
							WriteIndent();
							Write(prefix);
							Write("...");
							WriteLine();
							if (level < depth)
							{
								level++;
								WriteObject(prefix, item);
								level--;
							}
						}
						else
						{
							WriteObject(prefix, item);
						}
					}
				}
				else
				{
					// Only public instance members are read, in the order GetMembers returns them.
					MemberInfo[] members = element.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance);
					WriteIndent();
					Write(prefix);
					bool propWritten = false;
					foreach (MemberInfo m in members)
					{
						FieldInfo f = m as FieldInfo;
						PropertyInfo p = m as PropertyInfo;
						if (f != null || p != null)
						{
							if (propWritten)
							{
								WriteTab();
							}
							else
							{
								propWritten = true;
							}
							Write(m.Name);
							Write("=");
							Type t = f != null ? f.FieldType : p.PropertyType;
							// Only value-type and string members are printed inline; others get a
							// placeholder.
							if (t.IsValueType || t == typeof(string))
							{
								WriteValue(f != null ? f.GetValue(element) : p.GetValue(element, null));
							}
							else
							{
								if (typeof(IEnumerable).IsAssignableFrom(t))
								{
									Write("...");
								}
								else
								{
									Write("{ }");
								}
							}
						}
					}
					if (propWritten) WriteLine();
					// In a second pass, each non-null reference-type member is dumped one level
					// deeper and labelled with its name.
					if (level < depth)
					{
						foreach (MemberInfo m in members)
						{
							FieldInfo f = m as FieldInfo;
							PropertyInfo p = m as PropertyInfo;
							if (f != null || p != null)
							{
								Type t = f != null ? f.FieldType : p.PropertyType;
								if (!(t.IsValueType || t == typeof(string)))
								{
									object value = f != null ? f.GetValue(element) : p.GetValue(element, null);
									if (value != null)
									{
										level++;
										WriteObject(m.Name + ": ", value);
										level--;
									}
								}
							}
						}
					}
				}
			}
		}
		
		private void WriteValue(object o)
		{
			if (o == null)
			{
				Write("null");
			}
			else if (o is DateTime)
			{
				Write(((DateTime)o).ToShortDateString());
			}
			else if (o is ValueType || o is string)
			{
				Write(o.ToString());
			}
			else if (o is IEnumerable)
			{
				Write("...");
			}
			else
			{
				Write("{ }");
			}
		}
	}
}
