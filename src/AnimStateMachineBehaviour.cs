/*
 * When the animator enters a state, both the run and idle bools are reset, and then only the one
 * that matches the entered state's full path is set. At most one flag is true at a time.
 */
using UnityEngine;

public class AnimStateMachineBehaviour : StateMachineBehaviour
{
    private		string		_strRunAnim		= "IsPlayRunAnim";	
    private		string		_strIdleAnim	= "IsPlayIdleAnim";
    private		string		_strRun			= "Base Layer.Run";
    private		string		_strIdle		= "Base Layer.Idle";

    void Clear(Animator animator)
    {
        animator.SetBool(_strRunAnim, false);
        animator.SetBool(_strIdleAnim, false);
    }

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		// Clearing first means that entering any state other than Run or Idle leaves both flags
		// false.
		Clear(animator);
	
        if (stateInfo.fullPathHash == Animator.StringToHash(_strRun))
        {
            animator.SetBool(_strRunAnim, true);
        }
        else if (stateInfo.fullPathHash == Animator.StringToHash(_strIdle))
        {
            animator.SetBool(_strIdleAnim, true);
        }
	}
}
