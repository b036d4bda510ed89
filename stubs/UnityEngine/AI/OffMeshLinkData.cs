// Stand-in for the Unity engine's UnityEngine.AI.OffMeshLinkData: the ends of a link (there are no links here).
namespace UnityEngine.AI
{
	public struct OffMeshLinkData
	{
		/// <summary>
		/// Always zero here; in Unity these are the link's end points.
		/// </summary>
		public Vector3 startPos { get; }
		public Vector3 endPos { get; }
	}
}
