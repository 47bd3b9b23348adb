// Stand-in for the ZipUtil native unzip plug-in: hands on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

public static class ZipUtil
{
	public static void Unzip(string zipPath, string exportLocation)
	{
		Directory.CreateDirectory(exportLocation);
		ZipFile.ExtractToDirectory(zipPath, exportLocation, true);
	}
}
