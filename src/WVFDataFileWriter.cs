using System;
using System.Collections.Generic;
using System.IO;
using MelviRix.Log;

namespace MelviRix.Data.WVFFile
{
	/// <summary>
	/// Writes a WVF file pair: PATH.HDR, the header, and PATH.WVF, the samples trace after trace.
	/// Samples arrive channel by channel, so each trace gathers in a temporary file first.
	/// </summary>
	public class WVFDataFileWriter
	{
		protected string path;
		protected WVFDeviceInfo deviceInfo;
		protected List<string> tmpFiles;

		/// <summary>
		/// keep the device info and create one empty temporary file a trace, named from tmpPath
		/// </summary>
		/// <param name="path"></param>
		/// <param name="deviceInfo"></param>
		/// <param name="tmpPath"></param>
		public void Setup(string path, WVFDeviceInfo deviceInfo, string tmpPath)
		{
			this.path = path;
			this.deviceInfo = deviceInfo;
			tmpFiles = new List<string>();
			try
			{
				for (int n = 0; n < deviceInfo.tagInfos.Count; n++)
				{
					tmpFiles.Add(string.Format("{0}{1}.{2}.tmp", tmpPath, Path.GetFileName(path), n));
					File.Create(tmpFiles[n]).Dispose();
				}
			}
			catch (Exception ex)
			{
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error,
					string.Format("Error happened when creating temporary file: {0}, exception:{1}", tmpPath, ex.Message));
			}
		}

		/// <summary>
		/// append dataNum samples to the trace's temporary file
		/// </summary>
		/// <param name="tagNo"></param>
		/// <param name="dataNum"></param>
		/// <param name="dataBytes"></param>
		/// <returns></returns>
		public bool AppendData(int tagNo, int dataNum, byte[] dataBytes)
		{
			bool ret = true;
			try
			{
				using (FileStream stream = new FileStream(tmpFiles[tagNo], FileMode.Append))
				{
					stream.Write(dataBytes, 0, dataNum * WVFTraceInfo.dataSize);
				}
				deviceInfo.tagInfos[tagNo].blockSize += dataNum;
			}
			catch (Exception ex)
			{
				ret = false;
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error,
					string.Format("Error happened when writing temporary file of trace {0}, exception:{1}", tagNo, ex.Message));
			}
			return ret;
		}

		/// <summary>
		/// write the header to PATH.HDR and the samples to PATH.WVF
		/// </summary>
		/// <returns></returns>
		public virtual bool Formalize()
		{
			bool ret = CreateHeader().Save(Path.ChangeExtension(path, ".HDR"));
			if (ret)
			{
				ret = WriteData(Path.ChangeExtension(path, ".WVF"), FileMode.Create);
			}
			return ret;
		}

		/// <summary>
		/// one group of all traces, one block. each trace takes the device's time axis.
		/// </summary>
		/// <returns></returns>
		protected WVFHeaderInfo CreateHeader()
		{
			WVFHeaderInfo header = new WVFHeaderInfo();
			WVFGroupInfo group = new WVFGroupInfo();
			foreach (WVFTraceInfo trace in deviceInfo.tagInfos)
			{
				trace.hResolution = deviceInfo.hResolution;
				trace.hOffset = deviceInfo.hOffset;
				trace.hUnit = deviceInfo.hUnit;
				trace.triggerTime = deviceInfo.triggerTime;
				group.traces.Add(trace);
			}
			group.traceNum = group.traces.Count;
			group.blockNum = 1;
			header.groups.Add(group);
			header.publicInfo.bigEndian = !BitConverter.IsLittleEndian;
			header.publicInfo.groupNum = 1;
			header.publicInfo.traceTotalNum = group.traceNum;
			return header;
		}

		/// <summary>
		/// write each temporary file in trace order to dataPath, and delete it
		/// </summary>
		/// <param name="dataPath"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		protected bool WriteData(string dataPath, FileMode mode)
		{
			bool ret = true;
			try
			{
				using (FileStream stream = new FileStream(dataPath, mode))
				{
					foreach (string tmpFile in tmpFiles)
					{
						using (FileStream tmp = File.OpenRead(tmpFile))
						{
							tmp.CopyTo(stream);
						}
						File.Delete(tmpFile);
					}
				}
			}
			catch (Exception ex)
			{
				ret = false;
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error,
					string.Format("Error happened when writing WVF data file: {0}, exception:{1}", dataPath, ex.Message));
			}
			return ret;
		}
	}

}
