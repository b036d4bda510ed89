/*
 * Replaces one clip in an Animator at startup by wrapping its controller in an override
 * controller, editing the override pairs by original clip name and applying them back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>> {
	public AnimationClipOverrides(int capacity) : base(capacity) { }
	/// <summary>
	/// Matches on the original clip's name; the getter returns null when no pair matches, and the
	/// setter ignores unknown names, so a misspelt name changes nothing.
	/// </summary>
	public AnimationClip this[string name] {
		get { return this.Find(x => x.Key.name.Equals(name)).Value; }
		set {
			int index = this.FindIndex(x => x.Key.name.Equals(name));
			if(index != -1) {
				this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value);
			}
		}
	}
}

public class TempAnimFile : MonoBehaviour
{
	public AnimationClip animClip;
	public Animator kAnimator;

	private AnimatorOverrideController animatorOverrideController;
	private AnimationClipOverrides clipOverrides;

	// Use this for initialization
	void Start ()
	{
		Debug.Log(kAnimator);
		animatorOverrideController = new AnimatorOverrideController(kAnimator.runtimeAnimatorController);
		kAnimator.runtimeAnimatorController = animatorOverrideController;

		// Sized to overridesCount so GetOverrides can fill it with every original-to-override
		// pair; edits take effect only once ApplyOverrides runs.
		clipOverrides = new AnimationClipOverrides(animatorOverrideController.overridesCount);
		animatorOverrideController.GetOverrides(clipOverrides);

		clipOverrides["AnimClip_Run"] = animClip;

		animatorOverrideController.ApplyOverrides(clipOverrides);
	}
}
