using System;
using System.Collections.Generic;

namespace MelviRix.Data.WVFFile
{
	/// <summary>
	/// Reads and writes the "Name value value ..." lines of the header.
	/// </summary>
	public static class ParamStringHelper
	{
		/// <summary>
		/// true when the line's first word is name
		/// </summary>
		public static bool ParseLine(string line, string name)
		{
			List<string> values;
			return ParseLine(line, name, out values);
		}

		/// <summary>
		/// true when the line's first word is name and one value follows it
		/// </summary>
		public static bool ParseLine(string line, string name, out string value)
		{
			List<string> values;
			bool ret = (ParseLine(line, name, out values) && values.Count == 1);
			value = (ret ? values[0] : "");
			return ret;
		}

		/// <summary>
		/// true when the line's first word is name. values are the words after it.
		/// </summary>
		public static bool ParseLine(string line, string name, out List<string> values)
		{
			List<string> words = new List<string>(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
			bool ret = (words.Count > 0 && words[0] == name);
			values = (ret ? words.GetRange(1, words.Count - 1) : new List<string>());
			return ret;
		}

		/// <summary>
		/// read a version written as "main.sub"
		/// </summary>
		public static bool ParseVersion(string text, out int main, out int sub)
		{
			string[] parts = text.Split('.');
			sub = 0;
			return (int.TryParse(parts[0], out main)
				&& parts.Length == 2
				&& int.TryParse(parts[1], out sub));
		}

		public static string ToString(string name, int main, int sub)
		{
			return string.Format("{0} {1}.{2}", name, main, sub);
		}

		public static string ToString(string name, object value)
		{
			return string.Format("{0} {1}", name, value);
		}
	}

}
