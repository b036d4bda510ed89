/*
 * Converts text to and from a compact string: Zip turns it into UTF-8 bytes, compresses them into
 * memory with ZLibStream and returns base64, and UnZip undoes those steps in reverse order.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Core.Utils
{
	/// <summary>
	/// 문자열 압축. UTF-8 텍스트를 zlib(RFC 1950) 로 압축해 base64 로 주고받는다.
	/// </summary>
	public static class Zlib
	{
		public static string Zip(string text)
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			using (MemoryStream output = new MemoryStream())
			{
				using (ZLibStream zip = new ZLibStream(output, CompressionLevel.Optimal))
				{
					zip.Write(plain, 0, plain.Length);
				}
				return Convert.ToBase64String(output.ToArray());
			}
		}

		public static string UnZip(string base64)
		{
			byte[] packed = Convert.FromBase64String(base64);
			using (MemoryStream input = new MemoryStream(packed))
			using (ZLibStream zip = new ZLibStream(input, CompressionMode.Decompress))
			using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
