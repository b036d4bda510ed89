// Stand-in for the Unity engine's UnityEngine.AnimatorOverrideController: the clips set over another
// controller's clips, by the original clip's name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public AnimatorOverrideController()
		{
		}

		public AnimatorOverrideController(RuntimeAnimatorController controller)
		{
			runtimeAnimatorController = controller;
		}

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[string name]
		{
			get
			{
				AnimationClip clip;
				overrides.TryGetValue(name, out clip);
				return clip;
			}
			set { overrides[name] = value; }
		}

		// The clips of the controller underneath, each of which may be overridden.
		public int overridesCount
		{
			get { return runtimeAnimatorController == null ? 0 : runtimeAnimatorController.animationClips.Length; }
		}

		// A copy, as in Unity: changing the array changes nothing.
		public override AnimationClip[] animationClips
		{
			get { return overrides.Values.Where(clip => clip != null).ToArray(); }
		}

		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overridesList)
		{
			overridesList.Clear();
			if (runtimeAnimatorController == null)
				return;
			foreach (AnimationClip original in runtimeAnimatorController.animationClips)
				overridesList.Add(new KeyValuePair<AnimationClip, AnimationClip>(original, this[original.name]));
		}

		public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overridesList)
		{
			foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overridesList)
			{
				if (pair.Key != null)
					overrides[pair.Key.name] = pair.Value;
			}
		}
	}
}
