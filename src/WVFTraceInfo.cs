/*
 * Holds one trace's header values, with defaults that match the ones WVFGroupInfo.Parse uses for
 * "?" entries.
 */
using System;

namespace MelviRix.Data.WVFFile
{
	public class WVFTraceInfo
	{
		public string traceName;
		public int blockSize;
		public double vResolution;
		public double vOffset;
		public string vDataType;
		public string vUnit;
		public double vPlusOverData;
		public double vMinusOverData;
		public int vIllegalData;
		public int vMaxData;
		public int vMinData;
		public double hResolution;
		public double hOffset;
		public string hUnit;
		public DateTime triggerTime;
		public short vDecimalPoint;

		/// <summary>
		/// Bytes per sample; used to turn byte lengths into sample counts and sample indexes into
		/// byte offsets.
		/// </summary>
		public const int dataSize = 2;

		public WVFTraceInfo()
		{
			traceName = "CH1";
			blockSize = 0;
			vResolution = 1.0;
			vOffset = 0.0;
			vDataType = "IS2";
			vUnit = "V";
			vPlusOverData = double.MaxValue;
			vMinusOverData = double.MinValue;
			vIllegalData = -32768;
			vMaxData = 32767;
			vMinData = -32767;
			hResolution = 1.0;
			hOffset = 0.0;
			hUnit = "s";
			triggerTime = DateTime.MinValue;
			vDecimalPoint = 4;
		}
	}

}
