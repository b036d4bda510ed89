// Stand-in for the Unity engine's UnityEngine.StateMachineBehaviour: a script on an Animator state
// (controllers here have no states of their own, so nothing calls it).
namespace UnityEngine
{
	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
