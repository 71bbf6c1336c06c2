using System;
using System.Collections.Generic;

namespace MelviRix.Data.Core
{
	/// <summary>
	/// Holds one channel's samples in memory, numbered from StartNo.
	/// </summary>
	public class FastChannelData
	{
		private List<short> data;
		private long startNo;
		private int maxDataNum;

		public double Scale { get; set; }
		public double Offset { get; set; }
		public DateTime OriginTime { get; private set; }
		public double Interval { get; private set; }
		/// <summary>
		/// data number of the first sample held
		/// </summary>
		public long StartNo { get { return startNo; } }
		public int Count { get { return data.Count; } }

		/// <summary>
		/// default constructor
		/// </summary>
		public FastChannelData(long originNo, DateTime originTime, double interval, int maxDataNum)
		{
			data = new List<short>();
			startNo = originNo;
			this.maxDataNum = maxDataNum;
			OriginTime = originTime;
			Interval = interval;
			Scale = 1.0;
			Offset = 0.0;
		}

		/// <summary>
		/// append values numbered from startNo. A startNo that does not follow the samples held
		/// starts them anew.
		/// </summary>
		/// <param name="startNo"></param>
		/// <param name="values"></param>
		/// <param name="statuses"></param>
		public void AppendData(long startNo, List<short> values, List<byte> statuses)
		{
			if (startNo != this.startNo + data.Count)
			{
				data.Clear();
				this.startNo = startNo;
			}
			data.AddRange(values);
		}

		/// <summary>
		/// drop the oldest samples beyond maxDataNum
		/// </summary>
		public void CompressData()
		{
			int over = data.Count - maxDataNum;
			if (over > 0)
			{
				data.RemoveRange(0, over);
				startNo += over;
			}
		}

		/// <summary>
		/// scaled value of a data number: raw x Scale + Offset
		/// </summary>
		/// <param name="dataNo"></param>
		/// <returns></returns>
		public double GetValue(long dataNo)
		{
			return data[(int)(dataNo - startNo)] * Scale + Offset;
		}
	}

}
