// Stand-in for the Unity engine's UnityEngine.WWWForm: the callers add no fields, so the body is empty.
namespace UnityEngine
{
	public class WWWForm
	{
		public byte[] data
		{
			get { return new byte[0]; }
		}
	}
}
