using System;
using System.Collections.Generic;
using MelviRix.Data.Core;

namespace MelviRix.Data.Provider
{
	/// <summary>
	/// Holds the logged tags and their channels in memory.
	/// </summary>
	public class MemDataProvider
	{
		public List<TagInfo> tags;
		public List<DataMark> marks;
		public List<FastChannelData> channels;
		public int maxDataNum;
		public bool dataStatusExist;
		public bool fastMode;

		/// <summary>
		/// default constructor
		/// </summary>
		public MemDataProvider()
		{
			tags = new List<TagInfo>();
			marks = new List<DataMark>();
			channels = new List<FastChannelData>();
		}

		/// <summary>
		/// constructor with one channel a tag
		/// </summary>
		public MemDataProvider(List<TagInfo> tags, long originNo, DateTime originTime, double interval,
			int maxDataNum, bool dataStatusExist, bool fastMode)
		{
			this.tags = tags;
			this.marks = new List<DataMark>();
			this.maxDataNum = maxDataNum;
			this.dataStatusExist = dataStatusExist;
			this.fastMode = fastMode;
			CreateChannels(tags, originNo, originTime, interval, maxDataNum, dataStatusExist, fastMode);
		}

		/// <summary>
		/// create one channel a tag
		/// </summary>
		protected void CreateChannels(List<TagInfo> tags, long originNo, DateTime originTime, double interval,
			int maxDataNum, bool dataStatusExist, bool fastMode)
		{
			channels = new List<FastChannelData>();
			for (int n = 0; n < tags.Count; n++)
			{
				channels.Add(new FastChannelData(originNo, originTime, interval, maxDataNum));
			}
		}

		public FastChannelData GetChannel(int n)
		{
			return channels[n];
		}

		/// <summary>
		/// append two bytes a sample, in the machine's byte order, to channel tagNo at dataNo
		/// </summary>
		/// <param name="tagNo"></param>
		/// <param name="dataNo"></param>
		/// <param name="dataBytes"></param>
		public virtual void AppendData(int tagNo, long dataNo, byte[] dataBytes)
		{
			List<short> values = new List<short>();
			for (int n = 0; n + 1 < dataBytes.Length; n += 2)
			{
				values.Add(BitConverter.ToInt16(dataBytes, n));
			}
			channels[tagNo].AppendData(dataNo, values, null);
			channels[tagNo].CompressData();
		}
	}

}
