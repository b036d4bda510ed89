// Stand-in for the Unity engine's UnityEngine.ParticleSystem: play state and the playback time are kept: game time
// since Play times simulationSpeed, held at duration (an effect plays once). It plays when its object becomes
// active (Unity's play on awake) and by Play. One particle is simulated, the first one emitted: it lives
// startLifetime seconds of play from the start, flying from the system's origin along its forward axis at
// startSpeed (local space). A view may set duration, startSpeed and startLifetime.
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
		float startSpeed = 5f;
		float startLifetime = 5f;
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

		// The first particle while it lives.
		public int GetParticles(Particle[] particles)
		{
			SampleTime();
			if (!playing || playTime >= startLifetime || particles.Length == 0)
				return 0;
			particles[0].position = Vector3.forward * (startSpeed * playTime);
			return 1;
		}

		// The object became active (PlayerLoop).
		internal void Awaken()
		{
			SampleTime();
			playing = false;
			Play();
		}
	}
}
