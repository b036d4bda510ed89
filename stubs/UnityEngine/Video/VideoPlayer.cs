// Stand-in for the Unity engine's UnityEngine.Video.VideoPlayer: settings are kept; preparing succeeds at once
// and nothing is shown, so the end of the video is never reached.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		public event EventHandler loopPointReached;

		public float targetCameraAlpha { get; set; } = 1f;
		public VideoRenderMode renderMode { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool waitForFirstFrame { get; set; } = true;
		public VideoSource source { get; set; }
		public string url { get; set; }
		public RenderTexture targetTexture { get; set; }
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }

		public void Prepare()
		{
			isPrepared = true;
		}

		public void Play()
		{
			isPrepared = true;
			isPlaying = true;
		}

		public void SetDirectAudioMute(ushort trackIndex, bool mute)
		{
		}
	}
}
