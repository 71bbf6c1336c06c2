namespace MelviRix.Data.Core
{
	/// <summary>
	/// Holds one logged tag and its channel.
	/// </summary>
	public class TagInfo
	{
		public short index;
		public int devIndex;
		public int devChNo;
		public int dataType;
		public short decimalPoint;
		public string tagNo;
		public string tagComment;
		public ChannelInfo channelInfo;
	}

}
