/*
 * Command-line example that writes channels to a file and reads them back. Write makes one tag per
 * value argument, with scale 0.001 and offset 0, turns each comma list into raw 16-bit samples and
 * appends them through the provider before closing the writer. Read loads the header and data,
 * then prints each channel's comment, unit, interval and scaled values on one line. Main returns 0
 * on success, 1 when reading fails and 2 on bad arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MelviRix.Data.Core;
using MelviRix.Data.WVFFile;

namespace MelviRix.Example
{
	/// <summary>
	/// write PATH VALUES...: records one channel an argument. read PATH: prints each channel.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Write divides by this and it is passed as every channel's scale, so 1.5 is stored as
		/// 1500 and read back as 1.5.
		/// </summary>
		private const double scale = 0.001;

		public static int Main(string[] args)
		{
			// Stays 2 when neither command form matches; "write PATH" with no values still reaches
			// Write, which then makes no tags.
			int ret = 2;
			if (args.Length > 1 && args[0] == "write")
			{
				ret = Write(args);
			}
			else if (args.Length == 2 && args[0] == "read")
			{
				ret = Read(args[1]);
			}
			else
			{
				Console.Error.WriteLine("usage: write PATH VALUES,... [VALUES,...] | read PATH");
			}
			return ret;
		}

		private static int Write(string[] args)
		{
			List<TagInfo> tags = new List<TagInfo>();
			List<double> scales = new List<double>();
			List<double> offsets = new List<double>();
			for (int n = 2; n < args.Length; n++)
			{
				string name = "CH" + (n - 1);
				tags.Add(new TagInfo() { tagNo = name, tagComment = name, channelInfo = new ChannelInfo() { unit = "V" } });
				scales.Add(scale);
				offsets.Add(0);
			}
			WVFFileDataProvider provider = new WVFFileDataProvider(tags, 0, DateTime.Now, 0.01, 30000000, scales, offsets);
			provider.OpenWriter(args[1], Path.GetTempPath());
			for (int n = 2; n < args.Length; n++)
			{
				List<byte> dataBytes = new List<byte>();
				foreach (string value in args[n].Split(','))
				{
					// The invariant culture keeps "." as the decimal separator whatever the
					// machine's locale.
					short datum = (short)Math.Round(double.Parse(value, CultureInfo.InvariantCulture) / scale);
					dataBytes.AddRange(BitConverter.GetBytes(datum));
				}
				// Index n - 2 is the tag made for this argument, and data number 0 starts each
				// channel at its first sample.
				provider.AppendData(n - 2, 0, dataBytes.ToArray());
			}
			provider.CloseWriter();
			return 0;
		}

		private static int Read(string path)
		{
			WVFFileDataProvider provider = new WVFFileDataProvider();
			int ret = 1;
			if (provider.ReadInfo(path) && provider.ReadData(0))
			{
				for (int n = 0; n < provider.channels.Count; n++)
				{
					FastChannelData channel = provider.GetChannel(n);
					string line = string.Format("{0} {1} {2}", provider.tags[n].tagComment, provider.tags[n].channelInfo.unit, channel.Interval);
					// GetValue indexes by dataNo - StartNo, so the loop runs from StartNo, not 0.
					for (long no = channel.StartNo; no < channel.StartNo + channel.Count; no++)
					{
						line += " " + channel.GetValue(no);
					}
					Console.WriteLine(line);
				}
				ret = 0;
			}
			return ret;
		}
	}

}
