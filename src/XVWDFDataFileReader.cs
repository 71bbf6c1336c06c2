namespace MelviRix.Data.WVFFile
{
	/// <summary>
	/// Reads one .wdf file: the header text, then the samples trace after trace from DataOffset.
	/// </summary>
	public class XVWDFDataFileReader : WVFDataFileReader
	{
		/// <summary>
		/// header and samples both come from path
		/// </summary>
		/// <param name="path"></param>
		public XVWDFDataFileReader(string path)
			: base(path)
		{
			headerPath = path;
			dataPath = path;
		}
	}

}
