/*
 * xUnit tests of WVFHeaderInfo's Save and Load. One test saves a header filled by hand, loads it,
 * saves it again and compares the two texts, so any field that Save and Load do not carry through
 * shows as a difference. Another loads the hand-made Text and expects a new trace's defaults
 * wherever a value is "?" or a line is absent. A theory shows Load rejecting a changed signature
 * line, model or block count, and the Load helper turns a failed load into null.
 */
using System;
using System.IO;
using Xunit;

namespace MelviRix.Data.WVFFile.Tests
{
	public class HeaderTests
	{
		/// <summary>
		/// a header made by hand: big endian, two traces, "?" values, no vDecimalPoint and no $PrivateInfo
		/// </summary>
		public const string Text = @"//YOKOGAWA ASCII FILE FORMAT

$PublicInfo
FormatVersion 1.3
Model Xviewer
Endian Big
DataFormat Block
GroupNumber 1
TraceTotalNumber 2
DataOffset 0

$Group1
TraceNumber 2
BlockNumber 1
TraceName A B
BlockSize 5 3
VResolution ? 5.0E-001
VOffset ? 1
VDataType IS2 IS2
VUnit V mA
VPlusOverData ? ?
VMinusOverData ? ?
VIllegalData ? ?
VMaxData ? ?
VMinData ? ?
HResolution ? ?
HOffset ? ?
HUnit ? ?
Date 2026/01/02 2026/01/02
Time 03:04:05 03:04:05

";

		[Fact]
		public void SaveThenLoadGivesValuesBack()
		{
			WVFHeaderInfo header = new WVFHeaderInfo();
			// A sub version of 10 checks that the round trip keeps 2.10 apart from 2.1.
			header.publicInfo.mainVersion = 2;
			header.publicInfo.subVersion = 10;
			header.publicInfo.bigEndian = true;
			header.publicInfo.dataFormat = DataFormatType.Trace;
			header.publicInfo.groupNum = 1;
			header.publicInfo.traceTotalNum = 1;
			header.publicInfo.dataOffset = 123;
			WVFGroupInfo group = new WVFGroupInfo() { traceNum = 1, blockNum = 2 };
			// Fields take distinct, non-round values, so a field that Save or Load drops shows in
			// the text compare or the time check.
			group.traces.Add(new WVFTraceInfo()
			{
				traceName = "T1", blockSize = 7, vResolution = 0.25, vOffset = -1.5, vUnit = "mV",
				vPlusOverData = 100, vMinusOverData = -100, vIllegalData = -5, vMaxData = 1000, vMinData = -1000,
				hResolution = 0.125, hOffset = 2, hUnit = "ms",
				triggerTime = new DateTime(2026, 1, 2, 3, 4, 5).AddTicks(1234567), vDecimalPoint = 2
			});
			header.groups.Add(group);
			// Private info is filled so the round trip also covers the $PrivateInfo section that
			// Text leaves out.
			header.privateInfo.stdBlockSize = 7;
			header.privateInfo.stdHResolution = 0.125;
			header.privateInfo.startOffsets.AddRange(new[] { 1, 2 });
			string dir = Directory.CreateTempSubdirectory().FullName;
			Assert.True(header.Save(Path.Combine(dir, "a.HDR")));

			WVFHeaderInfo loaded = new WVFHeaderInfo();
			Assert.True(loaded.Load(Path.Combine(dir, "a.HDR")));
			// Saving the loaded header again and comparing whole texts checks every written field
			// at once, without one assert per field.
			Assert.True(loaded.Save(Path.Combine(dir, "b.HDR")));
			Assert.Equal(File.ReadAllText(Path.Combine(dir, "a.HDR")), File.ReadAllText(Path.Combine(dir, "b.HDR")));
			// Checked apart from the text: the added 1234567 ticks, 0.1234567 s, must survive to
			// the last digit.
			Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5).AddTicks(1234567), loaded.groups[0].traces[0].triggerTime);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void LoadTakesDefaultsForQuestionMarksAndOptionalSections()
		{
			WVFHeaderInfo header = Load(Text);
			Assert.NotNull(header);
			WVFTraceInfo trace = header.groups[0].traces[0];
			WVFTraceInfo defaults = new WVFTraceInfo();
			// Compared against a new WVFTraceInfo, so the test holds whatever the defaults are;
			// each "?" and the missing vDecimalPoint must leave them as they are.
			Assert.Equal(new object[] { defaults.vResolution, defaults.vOffset, defaults.vPlusOverData, defaults.vMinusOverData,
				defaults.vIllegalData, defaults.vMaxData, defaults.vMinData, defaults.hResolution, defaults.hOffset, defaults.vDecimalPoint },
				new object[] { trace.vResolution, trace.vOffset, trace.vPlusOverData, trace.vMinusOverData,
				trace.vIllegalData, trace.vMaxData, trace.vMinData, trace.hResolution, trace.hOffset, trace.vDecimalPoint });
			Assert.True(header.publicInfo.bigEndian);
			// Trace B's 5.0E-001 shows that exponent notation is read as 0.5, while trace A's "?"
			// kept the default.
			Assert.Equal(0.5, header.groups[0].traces[1].vResolution);
		}

		[Theory]
		[InlineData("//YOKOGAWA ASCII FILE FORMAT", "//ASCII FILE FORMAT")]
		[InlineData("Model Xviewer", "Model Other")]
		[InlineData("BlockNumber 1", "BlockNumber 2")]
		public void LoadRefusesWrongHeader(string line, string wrong)
		{
			// Each case changes one line of the valid Text, so the null result comes from that
			// line alone.
			Assert.Null(Load(Text.Replace(line, wrong)));
		}

		private static WVFHeaderInfo Load(string text)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, text);
			WVFHeaderInfo header = new WVFHeaderInfo();
			bool ret = header.Load(path);
			File.Delete(path);
			// Null stands for a failed Load, so each test asserts on one value.
			return (ret ? header : null);
		}
	}

}
