/*
 * Holds one "$GroupN" section of the text header: the trace and block counts and one WVFTraceInfo
 * per trace. Parse reads the section from a cursor shared with the other section parsers. It
 * expects keyword lines in a fixed order, each with one space-separated value per trace, and
 * builds trace n from column n of every line. ToString writes the same keywords in the same order,
 * so its output can be parsed again.
 */
using System;
using System.Collections.Generic;
using MelviRix.Log;

namespace MelviRix.Data.WVFFile
{
	public class WVFGroupInfo
	{
		/// <summary>
		/// Taken from the header as written; it is not compared with the number of traces parsed.
		/// </summary>
		public int traceNum;
		public int blockNum;
		public List<WVFTraceInfo> traces;

		/// <summary>
		/// default constructor
		/// </summary>
		public WVFGroupInfo()
		{
			traceNum = 0;
			blockNum = 0;
			traces = new List<WVFTraceInfo>();
		}

		/// <summary>
		/// parse string and create instance of header file info
		/// </summary>
		/// <param name="lines"></param>
		/// <returns></returns>
		public bool Parse(List<string> lines, ref int lineNo)
		{
			// Cleared so that parsing again replaces the earlier traces instead of adding to them.
			traces.Clear();
			string param = "";
			// TraceNumber must be a positive integer; a zero, negative or missing value fails the
			// group.
			bool ret = (lines.Count > lineNo
				&& ParamStringHelper.ParseLine(lines[lineNo], "TraceNumber", out param)
				&& int.TryParse(param, out traceNum)
				&& traceNum > 0);
			// Each step advances lineNo before testing ret, so every keyword is looked for at its
			// fixed position after the previous one.
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "BlockNumber", out param)
				   && int.TryParse(param, out blockNum)
				   && blockNum > 0);
			}
			List<string> traceName = null;
			List<string> blockSize = null;
			List<string> vResolution = null;
			List<string> vOffset = null;
			List<string> vDataType = null;
			List<string> vUnit = null;
			List<string> vPlusOverData = null;
			List<string> vMinusOverData = null;
			List<string> vIllegalData = null;
			List<string> vMaxData = null;
			List<string> vMinData = null;
			List<string> hResolution = null;
			List<string> hOffset = null;
			List<string> hUnit = null;
			List<string> date = null;
			List<string> time = null;
			List<string> vDecimalPoint = null;
			lineNo++;
			if (ret)
			{
				// From here on, each keyword line yields a list of strings with one entry per
				// trace.
				ret = ParamStringHelper.ParseLine(lines[lineNo], "TraceName", out traceName);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "BlockSize", out blockSize);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VResolution", out vResolution);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VOffset", out vOffset);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VDataType", out vDataType);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VUnit", out vUnit);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VPlusOverData", out vPlusOverData);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VMinusOverData", out vMinusOverData);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VIllegalData", out vIllegalData);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VMaxData", out vMaxData);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "VMinData", out vMinData);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "HResolution", out hResolution);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "HOffset", out hOffset);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "HUnit", out hUnit);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "Date", out date);
			}
			lineNo++;
			if (ret)
			{
				ret = ParamStringHelper.ParseLine(lines[lineNo], "Time", out time);
			}
			lineNo++;
			if (ret)
			{
				// The vDecimalPoint line is optional: when it is present the cursor skips it and
				// the blank line after it, and when it is absent the single step skips the blank
				// line.
				if (ParamStringHelper.ParseLine(lines[lineNo], "vDecimalPoint", out vDecimalPoint))
				{
					lineNo += 2;
				}
				else
				{
					lineNo++;
				}
			}
			try
			{
				// The number of traces follows the TraceName entries, and every other list is
				// indexed by the same n, so a shorter list throws and is handled by the catch
				// below.
				for (int n = 0; ret && n < traceName.Count; n++)
				{
					// A "?" value falls back to a default: resolution 1, offset 0, over-range
					// limits of double max and min, illegal value -32768, max 32767, min -32767
					// and an empty horizontal unit. The trigger time comes from the Date and Time
					// columns joined by a space.
					WVFTraceInfo trace = new WVFTraceInfo
					{
						traceName = traceName[n],
						blockSize = int.Parse(blockSize[n]),
						vResolution = (vResolution[n] == "?" ? 1.0 : double.Parse(vResolution[n])),
						vOffset = (vOffset[n] == "?" ? 0.0 : double.Parse(vOffset[n])),
						vDataType = vDataType[n],
						vUnit = vUnit[n],
						vPlusOverData = (vPlusOverData[n] == "?" ? double.MaxValue : double.Parse(vPlusOverData[n])),
						vMinusOverData = (vMinusOverData[n] == "?" ? double.MinValue : double.Parse(vMinusOverData[n])),
						vIllegalData = (vIllegalData[n] == "?" ? -32768 : int.Parse(vIllegalData[n])),
						vMaxData = (vMaxData[n] == "?" ? 32767 : int.Parse(vMaxData[n])),
						vMinData = (vMinData[n] == "?" ? -32767 : int.Parse(vMinData[n])),
						hResolution = (hResolution[n] == "?" ? 1.0 : double.Parse(hResolution[n])),
						hOffset = (hOffset[n] == "?" ? 0.0 : double.Parse(hOffset[n])),
						hUnit = (hUnit[n] == "?" ? "" : hUnit[n]),
						triggerTime = DateTime.Parse(date[n] + " " + time[n])
					};
					// Set only when the line was present; otherwise each trace keeps the
					// constructor default of 4.
					if (vDecimalPoint != null && vDecimalPoint.Count > 0)
					{
						trace.vDecimalPoint = short.Parse(vDecimalPoint[n]);
					}
					traces.Add(trace);
				}
			}
			catch (Exception ex)
			{
				// Any parse error fails the whole group, but traces added before the error stay in
				// the list.
				ret = false;
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error,
					string.Format("Error happened when reading WVF group infos, exception:{0}", ex.Message));
			}
			return ret;
		}

		/// <summary>
		/// generate string
		/// </summary>
		/// <returns></returns>
		public void ToString(List<string> lines)
		{
			// The lines are written in exactly the order Parse reads them.
			lines.Add(ParamStringHelper.ToString("TraceNumber", this.traceNum));
			lines.Add(ParamStringHelper.ToString("BlockNumber", this.blockNum));

			string line = "TraceName";
			traces.ForEach(trace => line += " " + trace.traceName);
			lines.Add(line);
			line = "BlockSize";
			traces.ForEach(trace => line += (" " + trace.blockSize.ToString()));
			lines.Add(line);
			line = "VResolution";
			// The "E" format writes scientific notation, which double.Parse reads back.
			traces.ForEach(trace => line += (" " + trace.vResolution.ToString("E")));
			lines.Add(line);
			line = "VOffset";
			traces.ForEach(trace => line += (" " + trace.vOffset.ToString("E")));
			lines.Add(line);
			line = "VDataType";
			traces.ForEach(trace => line += (" " + trace.vDataType));
			lines.Add(line);
			line = "VUnit";
			traces.ForEach(trace => line += (" " + trace.vUnit));
			lines.Add(line);
			line = "VPlusOverData";
			// The double max and min sentinels are written as "?", which Parse turns back into the
			// same values.
			traces.ForEach(trace => line += (" " + (trace.vPlusOverData == double.MaxValue ? "?" : trace.vPlusOverData.ToString("E"))));
			lines.Add(line);
			line = "VMinusOverData";
			traces.ForEach(trace => line += (" " + (trace.vMinusOverData == double.MinValue ? "?" : trace.vMinusOverData.ToString("E"))));
			lines.Add(line);
			line = "VIllegalData";
			traces.ForEach(trace => line += (" " + trace.vIllegalData.ToString()));
			lines.Add(line);
			line = "VMaxData";
			traces.ForEach(trace => line += (" " + trace.vMaxData.ToString()));
			lines.Add(line);
			line = "VMinData";
			traces.ForEach(trace => line += (" " + trace.vMinData.ToString()));
			lines.Add(line);
			line = "HResolution";
			traces.ForEach(trace => line += (" " + trace.hResolution.ToString("E")));
			lines.Add(line);
			line = "HOffset";
			traces.ForEach(trace => line += (" " + trace.hOffset.ToString("E")));
			lines.Add(line);
			line = "HUnit";
			traces.ForEach(trace => line += (" " + trace.hUnit));
			lines.Add(line);
			line = "Date";
			// Date and time go on separate lines, with seven fractional digits so the full tick
			// precision survives.
			traces.ForEach(trace => line += (" " + trace.triggerTime.ToString("yyyy/MM/dd")));
			lines.Add(line);
			line = "Time";
			traces.ForEach(trace => line += (" " + trace.triggerTime.ToString("HH:mm:ss.fffffff")));
			lines.Add(line);
			// vDecimalPoint is always written, followed by the blank line that Parse's two-line
			// skip expects.
			line = "vDecimalPoint";
			traces.ForEach(trace => line += (" " + trace.vDecimalPoint.ToString()));
			lines.Add(line);
			lines.Add("");
		}
	}

}
