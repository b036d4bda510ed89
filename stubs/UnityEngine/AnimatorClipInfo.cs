// Stand-in for the Unity engine's UnityEngine.AnimatorClipInfo: a clip playing in an Animator state.
namespace UnityEngine
{
	public struct AnimatorClipInfo
	{
		internal AnimatorClipInfo(AnimationClip clip)
		{
			this.clip = clip;
		}

		public AnimationClip clip { get; }
	}
}
