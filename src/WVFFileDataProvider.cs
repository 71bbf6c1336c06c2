/*
 * Wraps the in-memory channel store of the base class with a binary waveform file, in either
 * logging or loading mode. For logging, the first constructor builds a device description from the
 * tags, scales and offsets. OpenWriter then picks a writer by file extension. Each AppendData goes
 * to that writer first and is kept in memory only when the write succeeds, and CloseWriter
 * finalizes the file. For loading, the parameterless constructor is followed by ReadInfo, which
 * reads the header, rebuilds tags and channels from it and sets FileDataNum. ReadData calls then
 * follow in increasing startNo order and decode 16-bit samples into the channels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelviRix.Data.Core;
using MelviRix.Data.Provider;
using MelviRix.Log;

namespace MelviRix.Data.WVFFile
{
	/// <summary>
	/// ログファイル読書き込み制御クラス
	/// </summary>
	public class WVFFileDataProvider : MemDataProvider
	{
		/// <summary>
		/// Set by OpenWriter and cleared by CloseWriter; while it is null, AppendData stores data
		/// in memory only.
		/// </summary>
		private WVFDataFileWriter binaryFileWriter;
		/// <summary>
		/// Set by ReadInfo and reset to null when the header cannot be read, so ReadData returns
		/// false until a successful ReadInfo.
		/// </summary>
		private WVFDataFileReader binaryFileReader;
		/// <summary>
		/// After ReadInfo this holds the smallest positive block size over all traces; after
		/// ReadData it holds the end number of the last read.
		/// </summary>
		private long fileDataNum;
		/// <summary>
		/// Shared description: built from the constructor arguments when logging, or read from the
		/// file header when loading, and handed to the writer in OpenWriter.
		/// </summary>
		private WVFDeviceInfo deviceInfo;

		public long FileDataNum { get { return fileDataNum; } private set { fileDataNum = value; } }
		#region constructors
		/// <summary>
		/// writing constructor. called when logging.
		/// </summary>
		/// <param name="tags"></param>
		/// <param name="originNo"></param>
		/// <param name="originTime"></param>
		/// <param name="interval"></param>
		/// <param name="maxDataNum"></param>
		/// <param name="scales"></param>
		/// <param name="offsets"></param>
		public WVFFileDataProvider(List<TagInfo> tags, long originNo, DateTime originTime, double interval,
			int maxDataNum, List<double>scales, List<double> offsets)
			: base(tags, originNo, originTime, interval, maxDataNum, false, true)
		{
			this.marks = new List<DataMark>();
			binaryFileWriter = null;
			binaryFileReader = null;

			fileDataNum = 0;
			// Must exist before OpenWriter, because the writer's Setup receives it; every trace
			// starts with block size 0.
			deviceInfo = CreateDeviceInfo(tags, originTime, interval, scales, offsets);
			// Copies each scale and offset onto the matching channel created by the base
			// constructor.
			SetupChScale(scales, offsets);
		}

		/// <summary>
		/// reading constructor. called when loading
		/// </summary>
		public WVFFileDataProvider()
		{
			this.deviceInfo = null;
			this.marks = new List<DataMark>();
			binaryFileWriter = null;
			binaryFileReader = null;
			fileDataNum = 0;
		}
		#endregion
		#region reader methods
		/// <summary>
		/// read header information from specified file
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool ReadInfo(string path)
		{
			// The extension is lower-cased, so ".WDF" also selects the WDF reader; any other
			// extension, or none, uses the WVF reader.
			string ext = Path.GetExtension(path).ToLower();
			if (ext == ".wdf")
			{
				binaryFileReader = new XVWDFDataFileReader(path);
			}
			else
			{
				binaryFileReader = new WVFDataFileReader(path);
			}
			// Header and device info are read in that order, and a failure at either step leaves
			// ret false.
			bool ret = binaryFileReader.ReadHeader();
			if (ret)
			{
				ret = binaryFileReader.GetDeviceInfo(out deviceInfo);
				if (ret)
				{
					SetupDeviceInfo(deviceInfo);
					// Example: block sizes 1000, 0 and 800 skip the 0 and give 800; if every block
					// size is 0, fileDataNum stays 0.
					int minsize = 0;
					for (int n = 0; n < deviceInfo.tagInfos.Count; n++)
					{
						WVFTraceInfo wtag = deviceInfo.tagInfos[n];
						if (wtag.blockSize > 0 && (minsize == 0 || minsize > wtag.blockSize))
							minsize = wtag.blockSize;
					}
					fileDataNum = minsize; 
				}
			}
			if (ret == false)
			{
				// Dropping the reader makes later ReadData calls fail instead of reading through a
				// reader whose header failed.
				binaryFileReader = null;
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error, "Error happened when reading header info.");
			}
			return ret;
		}

		/// <summary>
		/// read data according to startNo.
		/// data should be retrieved in sequence of startNo.
		/// ReadInfo method must have been called before.
		/// </summary>
		/// <param name="startNo"></param>
		/// <param name="requestDataNum"></param>
		/// <returns></returns>
		public bool ReadData(long startNo, int requestDataNum = -1)
		{
			// The loop stops at the first channel whose read fails; channels read before it have
			// already received their data.
			bool ret = (this.binaryFileReader != null);
			for (int n = 0; ret && n < this.tags.Count; n++)
			{
				int readSize;
				byte[] readData;
				// The default requestDataNum of -1 is passed to the reader unchanged.
				ret = binaryFileReader.ReadData(n, startNo, requestDataNum, out readSize, out readData);
				if (ret)
				{
					FastChannelData channel = GetChannel(n);
					List<short> values = new List<short>();
					for (int m = 0; m < readSize; m++)
					{
						// Each sample takes dataSize bytes and is decoded in machine byte order;
						// sample 3, for example, comes from bytes 6 and 7.
						values.Add(BitConverter.ToInt16(readData, m * WVFTraceInfo.dataSize));
					}
					channel.AppendData(startNo, values, null);
					channel.CompressData();
					// Set once per channel, so the last channel's count wins; startNo 1000 with
					// 500 samples read gives 1500.
					fileDataNum = startNo + readSize;
				}
				else
				{
					LogWriter.Instance.WriteToLog(EventLogEntryType.Error, "Error happened when reading data from file.");
				}
			}
			return ret;
		}
		#endregion

		#region writer methods
		/// <summary>
		/// open writing mode. so that AppendData method works with file output
		/// </summary>
		/// <param name="path"></param>
		/// <param name="tmpPath"></param>
		public void OpenWriter(string path, string tmpPath = null)
		{
			// Uses the same extension rule as ReadInfo, so a file written here is read back by the
			// matching reader.
			string ext = Path.GetExtension(path).ToLower();
			if (ext == ".wdf")
			{
				binaryFileWriter = new XVWDFDataFileWriter();
			}
			else
			{
				binaryFileWriter = new WVFDataFileWriter();
			}
			// The temporary path is passed on with a backslash appended.
			binaryFileWriter.Setup(path, deviceInfo, tmpPath + "\\");
		}

		/// <summary>
		/// write data to memory and file.
		/// calling OpenWriter method before this method.
		/// </summary>
		/// <param name="tagNo"></param>
		/// <param name="dataNo"></param>
		/// <param name="dataBytes"></param>
		public override void AppendData(int tagNo, long dataNo, byte[] dataBytes)
		{
			// With no open writer ret stays true, so the data still reaches memory.
			bool ret = true;
			if (binaryFileWriter != null)
			{
				// The sample count is the byte length divided by dataSize; 200 bytes give 100
				// samples.
				ret = binaryFileWriter.AppendData(tagNo, dataBytes.Length / WVFTraceInfo.dataSize, dataBytes);
			}
			if (ret)
			{
				// Memory is updated only after a successful file write, so a failed write drops
				// the block from memory as well.
				base.AppendData(tagNo, dataNo, dataBytes);
			}
		}

		/// <summary>
		/// close writing mode. must be called to organize file.
		/// </summary>
		public void CloseWriter()
		{
			bool ret = true;
			if (binaryFileWriter != null)
			{
				// The writer is discarded even when Formalize fails, so a second CloseWriter call
				// does nothing.
				ret = binaryFileWriter.Formalize();
			}
			binaryFileWriter = null;
			if (!ret)
			{
				LogWriter.Instance.WriteToLog(EventLogEntryType.Error, "Error happened when Formalizing wvf data file.");
			}
		}
		#endregion

		/// <summary>
		/// Uses the sample interval as the horizontal resolution in seconds, a zero horizontal
		/// offset and the origin time as trigger time; scales and offsets are indexed by tag
		/// position, so each list needs an entry for every tag.
		/// </summary>
		private WVFDeviceInfo CreateDeviceInfo(List<TagInfo> tags, DateTime originTime, double interval,
			List<double> scales, List<double> offsets)
		{
			WVFDeviceInfo deviceInfo = new WVFDeviceInfo();
			deviceInfo.hResolution = interval;
			deviceInfo.hOffset = 0;
			deviceInfo.hUnit = "s";
			deviceInfo.triggerTime = originTime;
			// add each channel info to device info
			for (int n = 0; n < tags.Count; n++)
			{
				TagInfo tagInfo = tags[n];
				WVFTraceInfo wtagInfo = new WVFTraceInfo();
				wtagInfo.traceName = tagInfo.tagComment;
				wtagInfo.vResolution = scales[n];
				wtagInfo.vOffset = offsets[n];
				wtagInfo.vUnit = tagInfo.channelInfo.unit;
				wtagInfo.blockSize = 0;
				wtagInfo.vDecimalPoint = (short)tagInfo.channelInfo.decimalPoint;
				deviceInfo.tagInfos.Add(wtagInfo);
			}
			return deviceInfo;
		}

		private void SetupChScale(List<double> scales, List<double> offsets)
		{
			// Bounded by the shortest of the channel, scale and offset lists, so extra entries are
			// ignored; null channels are skipped.
			for (int n = 0; n < channels.Count && n < scales.Count && n < offsets.Count; n++)
			{
				FastChannelData channel = channels[n];
				if (channel != null)
				{
					channel.Scale = scales[n];
					channel.Offset = offsets[n];
				}
			}
		}
		/// <summary>
		/// Replaces the tags with ones converted from the file traces and sets a fixed capacity of
		/// 30000000 samples, fast mode, no status data and empty marks. It then recreates the
		/// channels starting at data number 0 and gives channel n the vertical resolution and
		/// offset of trace n as its scale and offset.
		/// </summary>
		private void SetupDeviceInfo(WVFDeviceInfo device)
		{
			List<TagInfo> tags = new List<TagInfo>();
			for (int n = 0; n < device.tagInfos.Count; n++)
			{
				tags.Add(Convert(n, device.tagInfos[n]));
			}
			this.tags = tags;
			this.maxDataNum = 30000000;
			this.dataStatusExist = false;
			this.fastMode = true;
			this.marks = new List<DataMark>();

			CreateChannels(this.tags, 0, device.triggerTime, device.hResolution, maxDataNum, dataStatusExist, fastMode);
			for (int n = 0; n < channels.Count; n++)
			{
				FastChannelData channel = channels[n];
				WVFTraceInfo tag = device.tagInfos[n];
				channel.Scale = tag.vResolution;
				channel.Offset = tag.vOffset;
			}
		}
		/// <summary>
		/// Builds a tag whose channel numbers are 1-based, whose tag number and comment are both
		/// the trace name, with limits of -30000 to 30000 and four alarm slots set to zero.
		/// </summary>
		private static TagInfo Convert(int wtagIndex, WVFTraceInfo wtag)
		{
			TagInfo tagInfo = new TagInfo()
			{
				index = (short)wtagIndex,
				devIndex = 0,
				devChNo = (wtagIndex + 1),
				dataType = 1028,
				decimalPoint = wtag.vDecimalPoint,
				tagNo = wtag.traceName,
				tagComment = wtag.traceName,
				channelInfo = new ChannelInfo()
				{
					no = (wtagIndex + 1),
					type = 0x104,
					decimalPoint = wtag.vDecimalPoint,
					min = -30000,
					max = 30000,
					origMin = 0,
					origMax = 0,
					rangeMin = 0,
					rangeMax = 0,
					tagNo = wtag.traceName,
					tagComment = wtag.traceName,
					unit = wtag.vUnit,
					alarmTypes = new short[4],
					alarmValues = new double[4]
				}
			};
			for (int n = 0; n < 4; n++)
			{
				tagInfo.channelInfo.alarmTypes[n] = 0;
				tagInfo.channelInfo.alarmValues[n] = 0;
			}
			return tagInfo;
		}
	}
}
