// Stand-in for the Unity engine's UnityEngine.AnimatorStateInfo: the Animator state on a layer and how far it has played.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(string fullPath, string shortName, float normalizedTime, float length)
		{
			fullPathHash = Animator.StringToHash(fullPath);
			shortNameHash = Animator.StringToHash(shortName);
			this.normalizedTime = normalizedTime;
			this.length = length;
		}

		public int fullPathHash { get; }
		public int shortNameHash { get; }
		// Played part of the state: 1 at the end of its first run, above 1 while it goes on or loops.
		public float normalizedTime { get; }
		public float length { get; }

		// The state's name, bare or with its layer ("Base Layer.Idle").
		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash != 0 && (hash == fullPathHash || hash == shortNameHash);
		}
	}
}
