// Stand-in for the Unity engine's UnityEngine.RuntimeAnimatorController: a controller asset with no clips of its own.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public virtual AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}
}
