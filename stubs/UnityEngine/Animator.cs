// Stand-in for the Unity engine's UnityEngine.Animator: parameters and the current state of the base layer.
// A state is entered by Play, or by setting the bool "IsPlay{State}Anim" (how the game's controllers lead
// into their states). The state plays its clip on game time times speed: the controller's clip for the state
// (see RuntimeAnimatorController.cs), or the clip an AnimatorOverrideController puts over it by name; without
// one a state lasts one second. A state may play faster by a float parameter, and a parameter never set has
// the controller's default. normalizedTime is the played time over the clip's length (1 when a one-off
// state would end). Each frame, after Update and the coroutines (PlayerLoop), the clip's events whose time the
// play passed are sent to the Animator's GameObject, as Unity does: each MonoBehaviour there with a method of
// the event's name gets it, with the int, float or string parameter, or the AnimationEvent, as the method takes
// (a looping clip sends them again each round).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const string baseLayer = "Base Layer.";

		// Animators that have entered a state: the frame's animation step goes through them.
		static readonly List<Animator> playing = new List<Animator>();

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly HashSet<string> triggers = new HashSet<string>();
		string stateName;
		float stateTime;
		float sampledAt;
		float playSpeed = 1f;
		// Play time up to which the clip's events were sent; each entry of a state counts.
		float sentTime;
		int entries;
		bool listed;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }

		// Only the base layer.
		public int layerCount
		{
			get { return 1; }
		}

		public string GetLayerName(int layerIndex)
		{
			return layerIndex == 0 ? baseLayer.TrimEnd('.') : null;
		}

		public float speed
		{
			get { return playSpeed; }
			set
			{
				SampleTime();
				playSpeed = value;
			}
		}

		// Unity hashes names with CRC-32 of their UTF-8 bytes.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
			if (value && name.StartsWith("IsPlay") && name.EndsWith("Anim") && name.Length > 10)
			{
				string state = name.Substring(6, name.Length - 10);
				if (state != stateName)
					Enter(state);
			}
		}

		public bool GetBool(string name)
		{
			bool value;
			bools.TryGetValue(name, out value);
			return value;
		}

		public void SetFloat(string name, float value)
		{
			SampleTime();
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			if (!floats.TryGetValue(name, out value))
			{
				RuntimeAnimatorController controller = BaseController();
				value = controller != null ? controller.FloatDefault(name) : 0f;
			}
			return value;
		}

		/// <summary>
		/// The trigger is only stored and leads to no state, unlike Unity, where a trigger fires
		/// the controller's transitions.
		/// </summary>
		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			triggers.Remove(name);
		}

		/// <summary>
		/// The layer argument is ignored and the base layer is always entered, unlike Unity, where
		/// it picks the layer.
		/// </summary>
		public void Play(string stateName, int layer = -1)
		{
			Enter(stateName.StartsWith(baseLayer) ? stateName.Substring(baseLayer.Length) : stateName);
		}

		// Plays on by deltaTime (times speed), as Unity's manual update does.
		public void Update(float deltaTime)
		{
			SampleTime();
			if (stateName != null)
				stateTime += deltaTime * StateSpeed();
		}

		// Back to the start: no parameters set, no state entered.
		public void Rebind()
		{
			bools.Clear();
			floats.Clear();
			triggers.Clear();
			stateName = null;
			stateTime = 0f;
		}

		/// <summary>
		/// Any layer index reads the base layer's state, unlike Unity, where each layer has its own
		/// state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			SampleTime();
			if (stateName == null)
				return new AnimatorStateInfo();
			float length = LengthOf(CurrentClip());
			return new AnimatorStateInfo(baseLayer + stateName, stateName, stateTime / length, length);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = stateName != null ? CurrentClip() : null;
			return clip != null ? new AnimatorClipInfo[] { new AnimatorClipInfo(clip) } : new AnimatorClipInfo[0];
		}

		// The frame's animation step (PlayerLoop): each playing state sends the events its play passed.
		internal static void Step()
		{
			foreach (Animator animator in playing.ToArray())
			{
				if (animator.destroyed)
				{
					playing.Remove(animator);
					animator.listed = false;
				}
				else
					animator.SendEvents();
			}
		}

		void SendEvents()
		{
			SampleTime();
			if (stateName == null || !isActiveAndEnabled)
				return;
			AnimationClip clip = CurrentClip();
			float from = sentTime;
			sentTime = stateTime;
			if (clip == null || clip.events.Length == 0)
				return;
			float length = LengthOf(clip);
			int entry = entries;
			int lastRound = clip.isLooping ? (int)Math.Floor(stateTime / length) : 0;
			for (int round = clip.isLooping ? Math.Max(0, (int)Math.Floor(from / length)) : 0; round <= lastRound; round++)
			{
				foreach (AnimationEvent animationEvent in clip.events)
				{
					float time = animationEvent.time + round * length;
					if (time <= from || time > stateTime)
						continue;
					Send(animationEvent);
					// A receiver may have moved the Animator to another state.
					if (entry != entries || destroyed)
						return;
				}
			}
		}

		void Send(AnimationEvent animationEvent)
		{
			if (!gameObject.isLive)
				return;
			foreach (Component component in gameObject.components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				MethodInfo method = behaviour != null && !behaviour.destroyed ? PlayerLoop.FindMessage(behaviour.GetType(), animationEvent.functionName) : null;
				if (method == null)
					continue;
				ParameterInfo[] parameters = method.GetParameters();
				Type type = parameters.Length == 0 ? null : parameters[0].ParameterType;
				object value = null;
				if (type == typeof(int))
					value = animationEvent.intParameter;
				else if (type == typeof(float))
					value = animationEvent.floatParameter;
				else if (type == typeof(string))
					value = animationEvent.stringParameter;
				else if (type == typeof(AnimationEvent))
					value = animationEvent;
				PlayerLoop.Call(behaviour, animationEvent.functionName, value);
			}
		}

		// The controller with the states: the one an override controller is set over.
		RuntimeAnimatorController BaseController()
		{
			AnimatorOverrideController overrides = runtimeAnimatorController as AnimatorOverrideController;
			return overrides != null ? overrides.runtimeAnimatorController : runtimeAnimatorController;
		}

		// The state's clip: the controller's clip for it, or the clip that an override controller puts over that one.
		AnimationClip CurrentClip()
		{
			AnimatorOverrideController overrides = runtimeAnimatorController as AnimatorOverrideController;
			RuntimeAnimatorController controller = BaseController();
			AnimationClip clip = controller != null ? controller.ClipOf(stateName) : null;
			if (overrides != null && clip != null && overrides[clip.name] != null)
				clip = overrides[clip.name];
			return clip;
		}

		// Speed times the state's speed parameter, if its controller gives it one.
		float StateSpeed()
		{
			RuntimeAnimatorController controller = BaseController();
			string parameter = controller != null && stateName != null ? controller.SpeedParameterOf(stateName) : null;
			return parameter != null ? playSpeed * GetFloat(parameter) : playSpeed;
		}

		static float LengthOf(AnimationClip clip)
		{
			return clip != null && clip.length > 0f ? clip.length : 1f;
		}

		void Enter(string state)
		{
			SampleTime();
			stateName = state;
			stateTime = 0f;
			// Events at the clip's very start are sent too.
			sentTime = -1f;
			entries++;
			if (!listed)
			{
				listed = true;
				playing.Add(this);
			}
		}

		void SampleTime()
		{
			if (stateName != null && isActiveAndEnabled)
				stateTime += (Time.time - sampledAt) * StateSpeed();
			sampledAt = Time.time;
		}
	}
}
