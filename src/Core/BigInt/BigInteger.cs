/*
 * Fixed-point big number whose raw field holds the value times 10^6 as an arbitrary-precision
 * integer, so each operator works on raw and rescales where needed. Strings, longs and doubles
 * convert implicitly. The long cast, ToNet and ToString(format) truncate to the whole part, while
 * ToString keeps trimmed decimals. ToDisplay divides by 1000 until under 1000 and appends a letter
 * unit name; Round and Ceil return whole values.
 */
using System;
using System.Globalization;
using System.Text;
using Num = System.Numerics.BigInteger;

namespace Core.BigInt
{
	/// <summary>
	/// 큰 수 (골드, 체력, 데미지...). 소수 6자리까지 가진 고정 소수점 수:
	/// 값 = raw / 10^6. 네트워크와 테이블에서는 10진 문자열로 주고받는다.
	/// </summary>
	public struct BigInteger
	{
		private const int DIGITS = 6;
		/// <summary>
		/// 10^6; every raw value is the real value times this.
		/// </summary>
		private static readonly Num SCALE = Num.Pow(10, DIGITS);

		/// <summary>
		/// 화면 표시 단위. 1000 배마다 다음 단위 (1,000 = 1A, 1,000,000 = 1B, ... Z 다음은 AA).
		/// </summary>
		private const string UNIT_LETTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		private Num raw;

		public static readonly BigInteger Zero = new BigInteger(0L);
		public static readonly BigInteger One = new BigInteger(1L);

		private static BigInteger FromRaw(Num raw)
		{
			BigInteger ret = new BigInteger();
			ret.raw = raw;
			return ret;
		}

		public BigInteger(long value)
		{
			raw = value * SCALE;
		}

		public BigInteger(double value)
		{
			// Below 1e12 the double is scaled before conversion so six decimals survive, rounded
			// half away from zero (0.25 gives raw 250000); larger values lose their fraction in
			// new Num, which truncates, and are then scaled.
			if (System.Math.Abs(value) < 1e12)
			{
				raw = new Num(System.Math.Round(value * (double)SCALE, MidpointRounding.AwayFromZero));
			}
			else
			{
				raw = new Num(value) * SCALE;
			}
		}

		public BigInteger(BigInteger value)
		{
			raw = value.raw;
		}

		public BigInteger(string value) : this(value, 10)
		{
		}

		/// <summary>
		/// 10진 문자열 ("-123", "123.45")에서 만든다.
		/// </summary>
		public BigInteger(string value, int radix)
		{
			if (radix != 10)
			{
				throw new ArgumentException("__unsupported_radix");
			}
			// The sign is stripped here and applied to the finished raw at the end; an empty whole
			// part counts as 0, so "-.5" gives raw -500000.
			value = value.Trim();
			bool negative = value.StartsWith("-");
			if (negative || value.StartsWith("+"))
			{
				value = value.Substring(1);
			}
			string[] part = value.Split('.');
			string frac = part.Length > 1 ? part[1] : string.Empty;
			// The fraction is cut or zero-padded to six digits, so "123.45" becomes 123 * 10^6 +
			// 450000 = 123450000; NumberStyles.None makes any further sign, space or separator
			// throw FormatException.
			frac = frac.Length > DIGITS ? frac.Substring(0, DIGITS) : frac.PadRight(DIGITS, '0');
			raw = Num.Parse(part[0].Length == 0 ? "0" : part[0], NumberStyles.None, CultureInfo.InvariantCulture) * SCALE
				+ Num.Parse(frac, NumberStyles.None, CultureInfo.InvariantCulture);
			if (negative)
			{
				raw = -raw;
			}
		}

		#region Conversion
		public static implicit operator BigInteger(long value)
		{
			return new BigInteger(value);
		}

		public static implicit operator BigInteger(double value)
		{
			return new BigInteger(value);
		}

		public static implicit operator BigInteger(string value)
		{
			return new BigInteger(value);
		}

		public static explicit operator long(BigInteger value)
		{
			// Truncates toward zero: raw -1500000 gives -1.
			return (long)(value.raw / SCALE);
		}

		public float ToFloat()
		{
			// Whole and fraction are split before converting so the division itself loses nothing;
			// precision is lost only in the final float.
			Num whole = Num.DivRem(raw, SCALE, out Num frac);
			return (float)((double)whole + (double)frac / (double)SCALE);
		}

		/// <summary>
		/// 서버로 보내는 값: 정수부의 10진 문자열.
		/// </summary>
		public string ToNet()
		{
			// Whole part only, truncated toward zero; decimals never reach the server.
			return (raw / SCALE).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 10진 문자열 (소수부가 있으면 끝의 0 을 뺀 소수부까지).
		/// </summary>
		public override string ToString()
		{
			// Works on the absolute value and prefixes the sign, so -0.5 keeps its minus despite a
			// zero whole part; raw 1050000 gives frac 50000, padded "050000", trimmed "05", so
			// "1.05".
			Num whole = Num.DivRem(Num.Abs(raw), SCALE, out Num frac);
			string text = whole.ToString(CultureInfo.InvariantCulture);
			if (frac.IsZero == false)
			{
				text += "." + frac.ToString(CultureInfo.InvariantCulture).PadLeft(DIGITS, '0').TrimEnd('0');
			}
			return raw.Sign < 0 ? "-" + text : text;
		}

		/// <summary>
		/// 정수부를 형식 문자열로 ("n0": 세 자리마다 쉼표).
		/// </summary>
		public string ToString(string format)
		{
			return (raw / SCALE).ToString(format, CultureInfo.InvariantCulture);
		}
		#endregion

		#region Display
		/// <summary>
		/// 화면 표시. 1000 미만은 그대로, 그 이상은 1000 배 단위 문자(A, B, ... Z, AA, AB, ...)를 붙인다.
		/// point 면 소수 둘째 자리까지 (끝의 0 은 뺀다), 아니면 정수로 (버림).
		/// </summary>
		public string ToDisplay(bool point = true)
		{
			Num value = Num.Abs(raw);
			int unit = 0;
			// One display unit in raw terms; each pass divides by 1000 and keeps six decimals.
			// 1,234,567 passes twice to 1.234567, giving "1.23B".
			Num step = SCALE * 1000;
			while (value >= step)
			{
				value /= 1000;
				unit++;
			}
			Num whole = Num.DivRem(value, SCALE, out Num frac);
			StringBuilder text = new StringBuilder();
			if (raw.Sign < 0)
			{
				text.Append('-');
			}
			text.Append(whole.ToString(CultureInfo.InvariantCulture));
			if (point)
			{
				// First two decimals, truncated: 0.5 gives "50" trimmed to "5", and a fraction
				// under 0.01 gives "00" trimmed to nothing, so no point is added.
				string cents = (frac / Num.Pow(10, DIGITS - 2)).ToString(CultureInfo.InvariantCulture).PadLeft(2, '0').TrimEnd('0');
				if (cents.Length > 0)
				{
					text.Append('.').Append(cents);
				}
			}
			if (unit > 0)
			{
				text.Append(UnitName(unit));
			}
			return text.ToString();
		}

		public static string ToDisplay(double value, bool point = true)
		{
			return new BigInteger(value).ToDisplay(point);
		}

		private static string UnitName(int unit)
		{
			// Bijective base-26 letters: 1 is A, 26 is Z, 27 is AA; decrementing before each digit
			// is what makes Z roll over to AA and not BA.
			string name = string.Empty;
			while (unit > 0)
			{
				unit--;
				name = UNIT_LETTERS[unit % UNIT_LETTERS.Length] + name;
				unit /= UNIT_LETTERS.Length;
			}
			return name;
		}
		#endregion

		#region Math
		public BigInteger Round()
		{
			Num whole = Num.DivRem(raw, SCALE, out Num frac);
			// Half away from zero, since frac keeps raw's sign and raw.Sign pushes outward: 2.5
			// gives 3, -2.5 gives -3.
			if (Num.Abs(frac) * 2 >= SCALE)
			{
				whole += raw.Sign;
			}
			return FromRaw(whole * SCALE);
		}

		public BigInteger Ceil()
		{
			Num whole = Num.DivRem(raw, SCALE, out Num frac);
			// frac has raw's sign, so only positive values with a fraction step up; -1.5 gives -1
			// because the division already truncated toward zero.
			if (frac.Sign > 0)
			{
				whole += 1;
			}
			return FromRaw(whole * SCALE);
		}

		/// <summary>
		/// 풀에 돌려줄 자원이 없는 값이라 할 일이 없다.
		/// </summary>
		public void Dispose()
		{
		}

		public static BigInteger operator +(BigInteger a, BigInteger b)
		{
			return FromRaw(a.raw + b.raw);
		}

		public static BigInteger operator -(BigInteger a, BigInteger b)
		{
			return FromRaw(a.raw - b.raw);
		}

		public static BigInteger operator -(BigInteger a)
		{
			return FromRaw(-a.raw);
		}

		public static BigInteger operator *(BigInteger a, BigInteger b)
		{
			// The product of two raws carries SCALE twice, so one is divided out; anything past
			// six decimals is truncated.
			return FromRaw(a.raw * b.raw / SCALE);
		}

		public static BigInteger operator /(BigInteger a, BigInteger b)
		{
			// The numerator is scaled first to keep six decimals: 1 / 3 is 10^12 / 3*10^6 =
			// 333333, i.e. 0.333333. A zero divisor throws DivideByZeroException.
			return FromRaw(a.raw * SCALE / b.raw);
		}

		public static bool operator ==(BigInteger a, BigInteger b)
		{
			return a.raw == b.raw;
		}

		public static bool operator !=(BigInteger a, BigInteger b)
		{
			return a.raw != b.raw;
		}

		public static bool operator <(BigInteger a, BigInteger b)
		{
			return a.raw < b.raw;
		}

		public static bool operator >(BigInteger a, BigInteger b)
		{
			return a.raw > b.raw;
		}

		public static bool operator <=(BigInteger a, BigInteger b)
		{
			return a.raw <= b.raw;
		}

		public static bool operator >=(BigInteger a, BigInteger b)
		{
			return a.raw >= b.raw;
		}

		public override bool Equals(object obj)
		{
			return obj is BigInteger && ((BigInteger)obj).raw == raw;
		}

		public override int GetHashCode()
		{
			return raw.GetHashCode();
		}
		#endregion
	}
}
