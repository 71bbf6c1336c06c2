/*
 * Reads and writes the text header that describes a waveform file: a fixed first line, a public
 * section, up to fifteen numbered groups and a private section. Load reads every line using the
 * system default encoding and hands the lines to ParseInfos. ParseInfos passes one line cursor
 * through each section parser in order, and Save builds the lines with ToString in the same order.
 * Both log any exception and return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelviRix.Log;
using System.Text;

namespace MelviRix.Data.WVFFile
{
	public class WVFHeaderInfo
	{
		public WVFPublicInfo publicInfo;
		public List<WVFGroupInfo> groups;
		public WVFPrivateInfo privateInfo;

		/// <summary>
		/// default constructor
		/// </summary>
		public WVFHeaderInfo()
		{
			publicInfo = new WVFPublicInfo();
			groups = new List<WVFGroupInfo>();
			privateInfo = new WVFPrivateInfo();
		}

		/// <summary>
		/// load settings from file specified
		/// </summary>
		/// <param name="fullPath"></param>
		/// <returns></returns>
		public virtual bool Load(string fullPath)
		{
			// A file with no lines leaves ret false without any parsing.
			bool ret = false;
			try
			{
				var lines = new List<string>();
				using (StreamReader reader = new StreamReader(fullPath, Encoding.Default))
				{
					string line = "";
					while ((line = reader.ReadLine()) != null)
					{
						lines.Add(line);
					}
				}
				if (lines.Count > 0)
				{
					ret = ParseInfos(lines);
				}
			}
			catch (Exception ex)
			{
				LogWriter.Instance.WriteToLog(EventLogEntryType.Warning,
					string.Format("Error happened when reading WVF header file: {0}, exception:{1}", fullPath, ex.Message));
			}
			return ret;
		}

		/// <summary>
		/// save settings to a file speicied
		/// </summary>
		/// <param name="fullPath"></param>
		/// <returns></returns>
		public virtual bool Save(string fullPath)
		{
			bool ret = false;
			try
			{
				using (StreamWriter writer = new StreamWriter(fullPath, false, Encoding.Default))
				{
					var lines = new List<string>();
					ToString(lines);
					foreach (var line in lines)
					{
						writer.WriteLine(line);
					}
					ret = true;
				}
			}
			catch (Exception ex)
			{
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error,
					string.Format("Error happened when saving WVF header file: {0}, exception:{1}", fullPath, ex.Message));
			}
			return ret;
		}
		#region privates
		#region parsing method
		/// <summary>
		/// parsing string and create instance of this class
		/// </summary>
		/// <param name="lines"></param>
		/// <returns></returns>
		protected bool ParseInfos(List<string> lines)
		{
			// Cleared so that loading again replaces the earlier groups.
			this.groups.Clear();
			int lineNo = 0;
			bool result = publicInfo.Parse(lines, ref lineNo);
			// Groups are numbered from 1 to 15; the loop ends at the first missing "$GroupN" line
			// or after the first group that fails, and that failed group is still added.
			for (int n = 1; result && n < 16; n++)
			{
				string groupName = string.Format("$Group{0}", n);
				if (!(lines.Count > lineNo && ParamStringHelper.ParseLine(lines[lineNo], groupName)))
				{
					break;
				}
				lineNo++;
				WVFGroupInfo groupInfo = new WVFGroupInfo();
				result = groupInfo.Parse(lines, ref lineNo);
				groups.Add(groupInfo);
			}
			if (result && groups.Count > 0)
			{
				// Trace layout is always accepted, while Block layout needs exactly one block in
				// the first group; with no groups this check is skipped.
				result = (publicInfo.dataFormat == DataFormatType.Trace
					|| (publicInfo.dataFormat == DataFormatType.Block && groups[0].blockNum == 1));
			}
			if (result)
			{
				// The private section's result is ignored, so a header without it still loads.
				privateInfo.Parse(lines, ref lineNo);
			}
			return result;
		}
		#endregion
		#region create string
		/// <summary>
		/// create string from settings and return
		/// </summary>
		/// <returns></returns>
		protected void ToString(List<string> lines)
		{
			// These two lines must match exactly what WVFPublicInfo.Parse checks at the top of the
			// file.
			lines.Add("//YOKOGAWA ASCII FILE FORMAT");
			lines.Add("");
			publicInfo.ToString(lines);
			for (int n = 0; n < groups.Count; n++)
			{
				// Group numbers are 1-based, matching the names ParseInfos looks for.
				lines.Add(string.Format("$Group{0}", (n + 1)));
				groups[n].ToString(lines);
			}
			privateInfo.ToString(lines);
		}
		#endregion
		#endregion
	}

}
