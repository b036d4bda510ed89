// Stand-in for the Unity engine's UnityEngine.AnimationClip: a named clip with a length, a loop setting and its events (no curves).
//
// A view (see Views.cs) or a controller asset (see RuntimeAnimatorController.cs) writes a clip as one literal:
//   name length [loop] [Function(parameter)@time ...]      e.g.  PC01_Attack 0.8 TrailEvent(1)@0.2 HitEvent(1)@0.4
// length and time in seconds; the parameter is an int, a float (with a point) or a "string", or none: "Function()@time".
// The Animator sends an event to its GameObject when the state's play passes the event's time (see Animator.cs).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Seconds; a clip here lasts one second unless its literal says otherwise.
		public float length { get; set; } = 1f;
		public bool isLooping { get; internal set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

		internal static AnimationClip Parse(string literal)
		{
			string[] parts = literal.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2)
				throw new FormatException("a clip is 'name length [loop] [Function(parameter)@time ...]': " + literal);
			AnimationClip clip = new AnimationClip();
			clip.name = parts[0];
			// Read-only in Unity, from the curves; here the literal sets it.
			clip.length = float.Parse(parts[1], CultureInfo.InvariantCulture);
			List<AnimationEvent> events = new List<AnimationEvent>();
			for (int i = 2; i < parts.Length; i++)
			{
				if (parts[i] == "loop")
				{
					clip.isLooping = true;
					continue;
				}
				int open = parts[i].IndexOf('(');
				int close = parts[i].IndexOf(")@", StringComparison.Ordinal);
				if (open <= 0 || close < open)
					throw new FormatException("an event is 'Function(parameter)@time': " + parts[i]);
				AnimationEvent animationEvent = new AnimationEvent();
				animationEvent.functionName = parts[i].Substring(0, open);
				animationEvent.time = float.Parse(parts[i].Substring(close + 2), CultureInfo.InvariantCulture);
				string parameter = parts[i].Substring(open + 1, close - open - 1);
				if (parameter.StartsWith("\""))
					animationEvent.stringParameter = parameter.Trim('"');
				else if (parameter.Contains("."))
					animationEvent.floatParameter = float.Parse(parameter, CultureInfo.InvariantCulture);
				else if (parameter.Length > 0)
					animationEvent.intParameter = int.Parse(parameter, CultureInfo.InvariantCulture);
				events.Add(animationEvent);
			}
			// Kept sorted by time, whatever order the literal lists them in.
			events.Sort((a, b) => a.time.CompareTo(b.time));
			clip.events = events.ToArray();
			return clip;
		}
	}
}
