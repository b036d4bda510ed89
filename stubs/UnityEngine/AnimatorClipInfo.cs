// Stand-in for the Unity engine's UnityEngine.AnimatorClipInfo: a clip playing in an Animator state.
namespace UnityEngine
{
	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; }
	}
}
