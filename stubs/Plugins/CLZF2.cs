// Stand-in for the CLZF2 LZF compression library: Compress/Decompress round-trip, done with Deflate.
using System.IO;
using System.IO.Compression;

public static class CLZF2
{
	/// <summary>
	/// Writes raw Deflate rather than LZF, so unlike the real CLZF2 its output is not LZF data.
	/// </summary>
	public static byte[] Compress(byte[] input)
	{
		MemoryStream output = new MemoryStream();
		using (DeflateStream deflate = new DeflateStream(output, CompressionLevel.Fastest))
		{
			deflate.Write(input, 0, input.Length);
		}
		return output.ToArray();
	}

	public static byte[] Decompress(byte[] input)
	{
		MemoryStream output = new MemoryStream();
		using (DeflateStream inflate = new DeflateStream(new MemoryStream(input), CompressionMode.Decompress))
		{
			inflate.CopyTo(output);
		}
		return output.ToArray();
	}
}
