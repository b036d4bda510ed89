// Stand-in for the Unity engine's UnityEngine.Animator: parameters and the current state of the base layer.
// A state is entered by Play, or by setting the bool "IsPlay{State}Anim" (how the game's controllers lead
// into their states). The state plays on game time times speed and lasts one second (controllers here
// have no clips), so normalizedTime reaches 1 when a one-off state would end.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const string baseLayer = "Base Layer.";
		const float stateLength = 1f;

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly HashSet<string> triggers = new HashSet<string>();
		string stateName;
		float stateTime;
		float sampledAt;
		float playSpeed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }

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
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			floats.TryGetValue(name, out value);
			return value;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			triggers.Remove(name);
		}

		public void Play(string stateName, int layer = -1)
		{
			Enter(stateName.StartsWith(baseLayer) ? stateName.Substring(baseLayer.Length) : stateName);
		}

		// Plays on by deltaTime (times speed), as Unity's manual update does.
		public void Update(float deltaTime)
		{
			SampleTime();
			if (stateName != null)
				stateTime += deltaTime * playSpeed;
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

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			SampleTime();
			if (stateName == null)
				return new AnimatorStateInfo();
			return new AnimatorStateInfo(baseLayer + stateName, stateName, stateTime / stateLength, stateLength);
		}

		// The controllers here have no clips.
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return new AnimatorClipInfo[0];
		}

		void Enter(string state)
		{
			SampleTime();
			stateName = state;
			stateTime = 0f;
		}

		void SampleTime()
		{
			if (stateName != null && isActiveAndEnabled)
				stateTime += (Time.time - sampledAt) * playSpeed;
			sampledAt = Time.time;
		}
	}
}
