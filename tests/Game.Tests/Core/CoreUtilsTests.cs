/*
 * Checks the core helpers the loader and the screens use. A table body is zipped and then
 * encrypted, and it must come back through decrypt and then unzip, in that reverse order. Text
 * encrypted under one key must not come back under another. BigInteger must show values with one
 * letter per thousand and do arithmetic past the range of long.
 */
using Core.BigInt;
using Core.Utils;
using Xunit;

namespace Game.Tests.Core
{
	public class CoreUtilsTests
	{
		[Fact]
		public void TableBodyRoundTripsThroughZipAndCipherAsTheLoaderReadsIt()
		{
			var text = "AQ==,1,2.5\nAg==,2,3.5";
			// Zipping comes before encrypting, so the read-back on the assert line has to decrypt
			// first and unzip second.
			var served = AES128Cipher.Instance.EncryptText(Zlib.Zip(text), "");

			Assert.NotEqual(text, served);
			Assert.Equal(text, Zlib.UnZip(AES128Cipher.Instance.DecryptText(served, "")));
		}

		[Fact]
		public void CipherWithAnotherKeyDoesNotGiveTheText()
		{
			var served = AES128Cipher.Instance.EncryptText("user-key", "key-one");
			string other;
			try
			{
				// Decrypting with the wrong key may throw instead of returning other text, so
				// either outcome counts as the text not being recovered.
				other = AES128Cipher.Instance.DecryptText(served, "key-two");
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				other = null;
			}

			Assert.Equal("user-key", AES128Cipher.Instance.DecryptText(served, "key-one"));
			Assert.NotEqual("user-key", other);
		}

		/// <summary>
		/// The last case is 999.999 thousand, and it shows as 999.99A: the extra digit is cut off,
		/// not rounded up to 1B.
		/// </summary>
		[Theory]
		[InlineData("999", "999")]
		[InlineData("1000", "1A")]
		[InlineData("1234567", "1.23B")]
		[InlineData("999999", "999.99A")]
		public void ToDisplayUsesOneLetterPerThousand(string value, string shown)
		{
			Assert.Equal(shown, new BigInteger(value).ToDisplay());
		}

		[Fact]
		public void BigIntegerArithmeticBeyondLong()
		{
			// The value long.MaxValue plus one is 2^63, which no long can hold. Halving it gives
			// 2^62 = 4611686018427387904.
			var big = new BigInteger("9223372036854775807") + BigInteger.One;

			Assert.Equal("9223372036854775808", big.ToString());
			Assert.True(big > new BigInteger(long.MaxValue));
			Assert.Equal(new BigInteger("4611686018427387904"), big / new BigInteger(2L));
			Assert.Equal(BigInteger.Zero, big - big);
		}
	}
}
