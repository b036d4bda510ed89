// Stand-in for the Unity engine's UnityEngine.MissingReferenceException (the engine can't be had here; see README):
// thrown when a destroyed object is used, which callers such as the resource pool catch.
namespace UnityEngine
{
	public class MissingReferenceException : System.Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}
}
