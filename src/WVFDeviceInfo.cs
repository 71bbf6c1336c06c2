using System;
using System.Collections.Generic;

namespace MelviRix.Data.WVFFile
{
	/// <summary>
	/// Holds the time axis shared by the traces, and the traces.
	/// </summary>
	public class WVFDeviceInfo
	{
		public double hResolution;
		public double hOffset;
		public string hUnit;
		public DateTime triggerTime;
		public List<WVFTraceInfo> tagInfos;

		/// <summary>
		/// default constructor
		/// </summary>
		public WVFDeviceInfo()
		{
			tagInfos = new List<WVFTraceInfo>();
		}
	}

}
