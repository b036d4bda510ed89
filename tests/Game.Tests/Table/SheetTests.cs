/*
 * Checks that Table.Sheet.CONST turns a body of newline-separated rows, each a Base64-encoded key,
 * a comma and a number, into Items keyed by the decoded key text. It also checks that decimals
 * read the same under a culture that writes a decimal comma.
 */
using System;
using System.Globalization;
using System.Text;
using Xunit;

namespace Game.Tests.Table
{
	public class SheetTests
	{
		static string B64(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		[Fact]
		public void ConstSheetReadsKeyedRowsAsTheLoaderHandsThemOver()
		{
			// Two rows, so Items must hold exactly two entries; only the key is encoded, and the
			// value stays plain text.
			var body = B64("MAX_LEVEL") + ",300\n" + B64("GOLD_RATE") + ",1.5";
			var sheet = new global::Table.Sheet.CONST(body);

			Assert.Equal(2, sheet.Items.Count);
			Assert.Equal(300f, sheet.Items["MAX_LEVEL"].Value);
			Assert.Equal(1.5f, sheet.Items["GOLD_RATE"].Value);

			// A device whose locale writes a decimal comma reads the tables' decimal points alike.
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Assert.Equal(1.5f, new global::Table.Sheet.CONST(body).Items["GOLD_RATE"].Value);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
