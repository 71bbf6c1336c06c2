using System.IO;

namespace MelviRix.Data.WVFFile
{
	/// <summary>
	/// Writes one .wdf file: the header text, then the samples trace after trace from DataOffset,
	/// the header's own length in bytes.
	/// </summary>
	public class XVWDFDataFileWriter : WVFDataFileWriter
	{
		/// <summary>
		/// write the header and the samples to PATH
		/// </summary>
		/// <returns></returns>
		public override bool Formalize()
		{
			WVFHeaderInfo header = CreateHeader();
			bool ret = header.Save(path);
			// the digits of DataOffset change the header's length, so save until the two agree
			while (ret && header.publicInfo.dataOffset != new FileInfo(path).Length)
			{
				header.publicInfo.dataOffset = (int)new FileInfo(path).Length;
				ret = header.Save(path);
			}
			if (ret)
			{
				ret = WriteData(path, FileMode.Append);
			}
			return ret;
		}
	}

}
