// Stand-in for the Unity engine's UnityEngine.WWWForm: the callers add no fields, so the body is empty,
// sent as an empty urlencoded form.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		public byte[] data
		{
			get { return new byte[0]; }
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
