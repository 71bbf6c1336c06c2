/*
 * xUnit tests of WVFFileDataProvider: the memory cap, a write then read round trip in both file
 * layouts, and reading a hand-made big-endian file pair. CreateWriting builds two tags with scales
 * 0.5 and 0.25 and offsets 1 and -2, so a raw sample maps to raw x scale + offset. Bytes packs
 * shorts in the machine's byte order, as AppendData expects, and Values reads a channel's scaled
 * samples from StartNo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelviRix.Data.Core;
using Xunit;

namespace MelviRix.Data.WVFFile.Tests
{
	public class ProviderTests
	{
		private static WVFFileDataProvider CreateWriting(DateTime origin, int maxDataNum)
		{
			List<TagInfo> tags = new List<TagInfo>()
			{
				new TagInfo() { tagNo = "CH1", tagComment = "CH1", channelInfo = new ChannelInfo() { unit = "V" } },
				new TagInfo() { tagNo = "CH2", tagComment = "CH2", channelInfo = new ChannelInfo() { unit = "mA" } },
			};
			// Raw 1 on channel 0 gives 1 x 0.5 + 1 = 1.5; raw 300 on channel 1 gives 300 x 0.25 -
			// 2 = 73.
			return new WVFFileDataProvider(tags, 0, origin, 0.1, maxDataNum,
				new List<double>() { 0.5, 0.25 }, new List<double>() { 1, -2 });
		}

		private static byte[] Bytes(params short[] values)
		{
			return values.SelectMany(value => BitConverter.GetBytes(value)).ToArray();
		}

		private static double[] Values(FastChannelData channel)
		{
			// Numbering starts at StartNo because CompressData or a read from a later data number
			// moves it off 0.
			return Enumerable.Range(0, channel.Count).Select(n => channel.GetValue(channel.StartNo + n)).ToArray();
		}

		[Fact]
		public void MemoryKeepsNewestMaxDataNum()
		{
			WVFFileDataProvider provider = CreateWriting(DateTime.Now, 3);
			// Five samples against a cap of 3: CompressData drops the two oldest, so StartNo
			// becomes 2, and raw 3, 4, 5 give 2.5, 3, 3.5.
			provider.AppendData(0, 0, Bytes(1, 2, 3, 4, 5));
			Assert.Equal(2, provider.GetChannel(0).StartNo);
			Assert.Equal(new double[] { 2.5, 3, 3.5 }, Values(provider.GetChannel(0)));
		}

		[Theory]
		[InlineData("x.WVF", "x.HDR x.WVF")]
		[InlineData("x.wdf", "x.wdf")]
		public void WriteThenReadGivesChannelsBack(string name, string files)
		{
			string dir = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(dir, "tmp"));
			DateTime origin = DateTime.Now;
			WVFFileDataProvider writer = CreateWriting(origin, 100);
			writer.OpenWriter(Path.Combine(dir, name), Path.Combine(dir, "tmp"));
			// The channels are appended in turn, each continuing at the next data number on its
			// own channel, so the samples join rather than start again.
			writer.AppendData(0, 0, Bytes(1, 2));
			writer.AppendData(1, 0, Bytes(-4));
			writer.AppendData(0, 2, Bytes(3));
			writer.AppendData(1, 1, Bytes(300));
			writer.CloseWriter();

			WVFFileDataProvider reader = new WVFFileDataProvider();
			Assert.True(reader.ReadInfo(Path.Combine(dir, name)));
			Assert.Equal(2, reader.FileDataNum);
			Assert.True(reader.ReadData(0));
			Assert.Equal(new[] { "CH1", "CH2" }, reader.tags.Select(tag => tag.tagComment));
			Assert.Equal(new[] { "V", "mA" }, reader.tags.Select(tag => tag.channelInfo.unit));
			Assert.Equal(new double[] { 1.5, 2, 2.5 }, Values(reader.GetChannel(0)));
			// Raw -4 gives -4 x 0.25 - 2 = -3.
			Assert.Equal(new double[] { -3, 73 }, Values(reader.GetChannel(1)));
			Assert.Equal(0.1, reader.GetChannel(1).Interval);
			// Interval and origin time must come back from the file equal to what was written.
			Assert.Equal(origin, reader.GetChannel(1).OriginTime);
			Assert.Equal(files.Split(' '), Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(Path.GetFileName).Order());
			Directory.Delete(dir, true);
		}

		[Fact]
		public void ReaderSwapsBigEndianAndReadsFromStartNo()
		{
			string dir = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Path.Combine(dir, "y.HDR"), HeaderTests.Text);
			// Trace A takes the first five samples (BlockSize 5) and trace B the last three;
			// reversing each pair gives big-endian bytes on a little-endian machine, matching
			// Text's Endian Big.
			byte[] data = Bytes(1, 2, 3, 4, 5, -1, 300, -2);
			for (int n = 0; n < data.Length; n += 2)
			{
				Array.Reverse(data, n, 2);
			}
			File.WriteAllBytes(Path.Combine(dir, "y.WVF"), data);

			WVFFileDataProvider provider = new WVFFileDataProvider();
			Assert.True(provider.ReadInfo(Path.Combine(dir, "y.WVF")));
			Assert.True(provider.ReadData(0));
			Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, Values(provider.GetChannel(0)));
			// Trace B uses VResolution 0.5 and VOffset 1 from Text, so -1, 300 and -2 give 0.5,
			// 151 and 0, while trace A's "?" values leave raw samples unchanged.
			Assert.Equal(new double[] { 0.5, 151, 0 }, Values(provider.GetChannel(1)));
			// Two samples from data number 2: A gives raw 3 and 4, but B holds only three samples,
			// so it keeps just -2, which gives 0.
			Assert.True(provider.ReadData(2, 2));
			Assert.Equal(new double[] { 3, 4 }, Values(provider.GetChannel(0)));
			Assert.Equal(new double[] { 0 }, Values(provider.GetChannel(1)));

			// A missing file makes ReadInfo fail, and ReadData afterwards returns false as well.
			Assert.False(provider.ReadInfo(Path.Combine(dir, "missing.WVF")));
			Assert.False(provider.ReadData(0));
			Directory.Delete(dir, true);
		}
	}

}
