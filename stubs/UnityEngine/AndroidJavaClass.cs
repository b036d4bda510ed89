// Stand-in for the Unity engine's UnityEngine.AndroidJavaClass: the platform is not Android (see AndroidJavaObject).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
