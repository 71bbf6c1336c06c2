/*
 * Defines the data layout enum and the public header section: format version, model, byte order,
 * data layout, group and trace counts and data offset. Parse always starts from the top of the
 * line list, checks the fixed first line and reads each keyword line in fixed order. ToString
 * writes the matching lines, except the leading file line, which WVFHeaderInfo adds.
 */
using System;
using System.Collections.Generic;

namespace MelviRix.Data.WVFFile
{
	public enum DataFormatType
	{
		Trace,
		Block,
	}
	public class WVFPublicInfo
	{
		public int mainVersion;
		public int subVersion;
		public string model;
		public bool bigEndian;
		public DataFormatType dataFormat;
		public int groupNum;
		public int traceTotalNum;
		public int dataOffset;

		/// <summary>
		/// default constructor
		/// </summary>
		public WVFPublicInfo()
		{
			// Defaults are version 1.3, little endian and Block layout.
			mainVersion = 1;
			subVersion = 3;
			model = "Xviewer";
			bigEndian = false;	// default is little endian
			dataFormat = DataFormatType.Block;
			groupNum = 0;
			traceTotalNum = 0;
			dataOffset = 0;
		}

		/// <summary>
		/// parsing string and create instance of this class
		/// </summary>
		/// <param name="lines"></param>
		/// <returns></returns>
		public bool Parse(List<string> lines, ref int lineNo)
		{
			// The cursor is reset to 0 whatever the caller passed, because this section always
			// starts the file.
			lineNo = 0;
			string param = "";
			bool ret = (lines.Count > lineNo && lines[lineNo] == "//YOKOGAWA ASCII FILE FORMAT");
			// Skips the fixed first line and the blank line after it.
			lineNo += 2;
			if (ret)
			{
				ret = (lines.Count > lineNo && ParamStringHelper.ParseLine(lines[lineNo], "$PublicInfo"));
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "FormatVersion", out param)
				   && ParamStringHelper.ParseVersion(param, out mainVersion, out subVersion));
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "Model", out param)
				   && param == "Xviewer");
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "Endian", out param));
			}
			if (ret)
			{
				// Any value other than "Big", such as the "Ltl" that ToString writes, means little
				// endian.
				bigEndian = (param == "Big");
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "DataFormat", out param)
				   && Enum.TryParse<DataFormatType>(param, out dataFormat));
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "GroupNumber", out param)
				   && int.TryParse(param, out groupNum));
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "TraceTotalNumber", out param)
				   && int.TryParse(param, out traceTotalNum));
			}
			lineNo++;
			if (ret)
			{
				ret = (lines.Count > lineNo
				   && ParamStringHelper.ParseLine(lines[lineNo], "DataOffset", out param)
				   && int.TryParse(param, out dataOffset));
			}
			// Skips the DataOffset line and the following blank line, leaving the cursor on the
			// first "$Group" line.
			lineNo += 2;
			return ret;
		}

		/// <summary>
		/// generate string
		/// </summary>
		/// <returns></returns>
		public void ToString(List<string> lines)
		{
			lines.Add("$PublicInfo");
			lines.Add(ParamStringHelper.ToString("FormatVersion", this.mainVersion, this.subVersion));
			lines.Add(ParamStringHelper.ToString("Model", "Xviewer"));
			if (this.bigEndian)
			{
				lines.Add(ParamStringHelper.ToString("Endian", "Big"));
			}
			else
			{
				lines.Add(ParamStringHelper.ToString("Endian", "Ltl"));
			}
			lines.Add(ParamStringHelper.ToString("DataFormat", this.dataFormat.ToString()));
			lines.Add(ParamStringHelper.ToString("GroupNumber", this.groupNum));
			lines.Add(ParamStringHelper.ToString("TraceTotalNumber", this.traceTotalNum));
			lines.Add(ParamStringHelper.ToString("DataOffset", this.dataOffset));
			lines.Add("");
		}
	}

}
