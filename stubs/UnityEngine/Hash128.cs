// Stand-in for the Unity engine's UnityEngine.Hash128: a 128-bit value written as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Hash128 : IEquatable<Hash128>
	{
		readonly ulong high;
		readonly ulong low;

		Hash128(ulong high, ulong low)
		{
			this.high = high;
			this.low = low;
		}

		// Reads up to 32 hex digits; a shorter text is padded with zeros at the end, as Unity does.
		public static Hash128 Parse(string hashString)
		{
			string hex = (hashString ?? string.Empty).Trim();
			if (hex.Length > 32)
				hex = hex.Substring(0, 32);
			hex = hex.PadRight(32, '0');
			ulong high, low;
			if (!ulong.TryParse(hex.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out high)
				|| !ulong.TryParse(hex.Substring(16, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out low))
				return new Hash128();
			return new Hash128(high, low);
		}

		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }

		public bool Equals(Hash128 other) { return high == other.high && low == other.low; }
		public override bool Equals(object other) { return other is Hash128 h && Equals(h); }
		public override int GetHashCode() { return HashCode.Combine(high, low); }
		public override string ToString() { return high.ToString("x16") + low.ToString("x16"); }
	}
}
