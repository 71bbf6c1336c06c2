using System;
using System.IO;
using MelviRix.Log;

namespace MelviRix.Data.WVFFile
{
	/// <summary>
	/// Reads a WVF file pair: PATH.HDR, the header, and PATH.WVF, the samples trace after trace.
	/// </summary>
	public class WVFDataFileReader
	{
		protected string headerPath;
		protected string dataPath;
		protected WVFHeaderInfo header;

		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="path"></param>
		public WVFDataFileReader(string path)
		{
			headerPath = Path.ChangeExtension(path, ".HDR");
			dataPath = Path.ChangeExtension(path, ".WVF");
			header = new WVFHeaderInfo();
		}

		public bool ReadHeader()
		{
			return header.Load(headerPath);
		}

		/// <summary>
		/// the traces of all groups in order, with the first trace's time axis
		/// </summary>
		/// <param name="deviceInfo"></param>
		/// <returns></returns>
		public bool GetDeviceInfo(out WVFDeviceInfo deviceInfo)
		{
			deviceInfo = new WVFDeviceInfo();
			foreach (WVFGroupInfo group in header.groups)
			{
				deviceInfo.tagInfos.AddRange(group.traces);
			}
			bool ret = (deviceInfo.tagInfos.Count > 0);
			if (ret)
			{
				WVFTraceInfo first = deviceInfo.tagInfos[0];
				deviceInfo.hResolution = first.hResolution;
				deviceInfo.hOffset = first.hOffset;
				deviceInfo.hUnit = first.hUnit;
				deviceInfo.triggerTime = first.triggerTime;
			}
			return ret;
		}

		/// <summary>
		/// read requestDataNum samples of a trace from startNo, or with -1 all up to its BlockSize,
		/// in the machine's byte order
		/// </summary>
		public bool ReadData(int traceNo, long startNo, int requestDataNum, out int readSize, out byte[] readData)
		{
			bool ret = true;
			readSize = 0;
			readData = new byte[0];
			try
			{
				// traces lie one after another from DataOffset, each BlockSize x BlockNumber samples
				long offset = header.publicInfo.dataOffset;
				WVFTraceInfo trace = null;
				for (int g = 0, n = 0; trace == null; g++)
				{
					WVFGroupInfo group = header.groups[g];
					for (int t = 0; trace == null && t < group.traces.Count; t++, n++)
					{
						if (n == traceNo)
						{
							trace = group.traces[t];
						}
						else
						{
							offset += (long)group.traces[t].blockSize * group.blockNum * WVFTraceInfo.dataSize;
						}
					}
				}
				long count = Math.Max(0, trace.blockSize - startNo);
				if (requestDataNum >= 0 && requestDataNum < count)
				{
					count = requestDataNum;
				}
				readData = new byte[count * WVFTraceInfo.dataSize];
				using (FileStream stream = File.OpenRead(dataPath))
				{
					stream.Seek(offset + startNo * WVFTraceInfo.dataSize, SeekOrigin.Begin);
					stream.ReadExactly(readData, 0, readData.Length);
				}
				if (header.publicInfo.bigEndian == BitConverter.IsLittleEndian)
				{
					for (int m = 0; m + 1 < readData.Length; m += 2)
					{
						Array.Reverse(readData, m, 2);
					}
				}
				readSize = (int)count;
			}
			catch (Exception ex)
			{
				ret = false;
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error,
					string.Format("Error happened when reading WVF data file: {0}, exception:{1}", dataPath, ex.Message));
			}
			return ret;
		}
	}

}
