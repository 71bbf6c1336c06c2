/*
 * Field holder with no behaviour; the example and tests set only unit, which comes back from a
 * file through each tag's channelInfo.
 */
namespace MelviRix.Data.Core
{
	/// <summary>
	/// Holds one channel's settings.
	/// </summary>
	public class ChannelInfo
	{
		public int no;
		public int type;
		public int decimalPoint;
		public double min;
		public double max;
		public double origMin;
		public double origMax;
		public double rangeMin;
		public double rangeMax;
		public string tagNo;
		public string tagComment;
		public string unit;
		public short[] alarmTypes;
		public double[] alarmValues;
	}

}
