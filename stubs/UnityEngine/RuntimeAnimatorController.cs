// Stand-in for the Unity engine's UnityEngine.RuntimeAnimatorController: a controller asset, the states of its base layer and the clip each plays.
//
// A controller asset is a .controller file under data/views, loaded by path like a view
// (Resources.Load("NewNPC/LDDefaultController") reads views/NewNPC/LDDefaultController.controller), one line each:
//   State: clip              a state of the base layer and the clip it plays, as a literal (see AnimationClip.cs)
//   State*Param: clip        the same, its speed multiplied by the float parameter Param
//   Param = 1.5              a float parameter and its default value
//   # ...                    a comment
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
		readonly Dictionary<string, string> speedParameters = new Dictionary<string, string>();
		readonly Dictionary<string, float> floatDefaults = new Dictionary<string, float>();

		public virtual AnimationClip[] animationClips { get { return states.Values.ToArray(); } }

		// The clip that the state plays, or null.
		internal AnimationClip ClipOf(string state)
		{
			AnimationClip clip;
			states.TryGetValue(state, out clip);
			return clip;
		}

		// The float parameter that the state's speed is multiplied by, or null.
		internal string SpeedParameterOf(string state)
		{
			string parameter;
			speedParameters.TryGetValue(state, out parameter);
			return parameter;
		}

		internal float FloatDefault(string parameter)
		{
			float value;
			floatDefaults.TryGetValue(parameter, out value);
			return value;
		}

		internal static RuntimeAnimatorController Load(string file)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.name = Path.GetFileNameWithoutExtension(file);
			string[] lines = File.ReadAllLines(file);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				int colon = line.IndexOf(':');
				int equals = line.IndexOf('=');
				try
				{
					if (colon < 0 && equals > 0)
					{
						controller.floatDefaults[line.Substring(0, equals).Trim()] = float.Parse(line.Substring(equals + 1).Trim(), System.Globalization.CultureInfo.InvariantCulture);
						continue;
					}
					if (colon <= 0)
						throw new System.FormatException("expected 'State: clip' or 'Param = value'");
					string[] stateAndParameter = line.Substring(0, colon).Split('*');
					controller.states[stateAndParameter[0].Trim()] = AnimationClip.Parse(line.Substring(colon + 1).Trim());
					if (stateAndParameter.Length > 1)
						controller.speedParameters[stateAndParameter[0].Trim()] = stateAndParameter[1].Trim();
				}
				catch (System.Exception e)
				{
					throw new InvalidDataException(file + "(" + (i + 1) + "): " + e.Message, e);
				}
			}
			return controller;
		}
	}
}
