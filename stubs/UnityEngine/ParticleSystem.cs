// Stand-in for the Unity engine's UnityEngine.ParticleSystem: no particles are made. Play state and the playback
// time are kept: game time since Play times simulationSpeed, held at duration (an effect plays once).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
		}

		// Unity's MainModule is a handle onto its system: settings made through a copy reach the system.
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float duration { get { return system.duration; } }
			public int maxParticles { get { return system.maxParticles; } }
			public float simulationSpeed
			{
				get { return system.simulationSpeed; }
				set
				{
					system.SampleTime();
					system.simulationSpeed = value;
				}
			}
		}

		float duration = 5f;
		int maxParticles = 1000;
		float simulationSpeed = 1f;
		bool playing;
		float playTime;
		float sampledAt;

		public MainModule main { get { return new MainModule(this); } }

		public float time
		{
			get
			{
				SampleTime();
				return playTime;
			}
		}

		void SampleTime()
		{
			if (playing)
			{
				playTime += (Time.time - sampledAt) * simulationSpeed;
				if (playTime >= duration)
				{
					playTime = duration;
					playing = false;
				}
			}
			sampledAt = Time.time;
		}

		public void Play()
		{
			SampleTime();
			if (playing)
				return;
			playing = true;
			playTime = 0f;
		}

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			SampleTime();
			playing = false;
			playTime = 0f;
		}

		// No particle is ever alive here.
		public int GetParticles(Particle[] particles)
		{
			return 0;
		}
	}
}
