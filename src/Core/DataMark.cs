namespace MelviRix.Data.Core
{
	/// <summary>
	/// A mark on the logged data.
	/// </summary>
	public class DataMark
	{
	}

}
