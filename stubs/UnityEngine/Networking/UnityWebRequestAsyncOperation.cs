// Stand-in for the Unity engine's UnityEngine.Networking.UnityWebRequestAsyncOperation (the engine can't be had here; see README).
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
		{
			this.webRequest = webRequest;
		}

		public UnityWebRequest webRequest { get; }

		internal override bool IsDone()
		{
			return webRequest.isDone;
		}
	}
}
