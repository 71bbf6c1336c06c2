/*
 * Holds the private header section: a standard block size, a standard horizontal resolution and
 * per-trace start offsets. Parse expects "$PrivateInfo" followed by three keyword lines in fixed
 * order, and ToString writes them the same way.
 */
using System.Collections.Generic;

namespace MelviRix.Data.WVFFile
{
	public class WVFPrivateInfo
	{
		public int stdBlockSize;
		public double stdHResolution;

		public List<int> startOffsets;

		/// <summary>
		/// default constructor
		/// </summary>
		public WVFPrivateInfo()
		{
			stdBlockSize = 0;
			stdHResolution = 1.0;

			startOffsets = new List<int>();
		}

		/// <summary>
		/// parsing string and create instance of this class
		/// </summary>
		/// <param name="lines"></param>
		/// <returns></returns>
		public bool Parse(List<string> lines, ref int lineNo)
		{
			string param = "";
			// Fails unless the marker line is present; lineNo still moves on after each step.
			bool ret = (lines.Count > lineNo
				&& ParamStringHelper.ParseLine(lines[lineNo], "$PrivateInfo"));
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "StdBlockSize", out param)
				   && int.TryParse(param, out stdBlockSize));
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "StdHResolution", out param)
				   && double.TryParse(param, out stdHResolution));
			}
			lineNo++;
			List<string> strStartOffsets = null;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "StartOffset", out strStartOffsets));
			}
			// Offsets are replaced only when the StartOffset line has values, and an entry that is
			// not a number becomes 0.
			if (ret && strStartOffsets != null && strStartOffsets.Count > 0)
			{
				startOffsets.Clear();
				foreach (var start in strStartOffsets)
				{
					int startOffset = 0;
					int.TryParse(start, out startOffset);
					this.startOffsets.Add(startOffset);
				}
			}
			return ret;
		}

		/// <summary>
		/// generate string
		/// </summary>
		/// <returns></returns>
		public void ToString(List<string> lines)
		{
			lines.Add("$PrivateInfo");
			lines.Add(ParamStringHelper.ToString("StdBlockSize", this.stdBlockSize));
			lines.Add(ParamStringHelper.ToString("StdHResolution", this.stdHResolution));
			string line = "StartOffset";
			// Offsets are space-separated on one line, the same form Parse splits.
			startOffsets.ForEach(start => line += " " + start.ToString());
			lines.Add(line);
			lines.Add("");
		}
	}

}
