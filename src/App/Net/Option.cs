/*
 * Holds user settings in short serialised fields, each paired with a read-only property and a
 * setter method; the defaults have music, effects and push on, post-processing, guide and auto
 * off, 45 FPS and an empty language.
 */
namespace App.Net
{
	//==================================================================================
	// 환경설정 (서버에 저장된다). 켬/끔 값은 1/0.
	//==================================================================================
	public class Option
	{
		public int bm = 1;
		public int em = 1;
		public int push = 1;
		public int pp = 0;
		/// <summary>
		/// This is a frame rate rather than an on/off flag, so the 1/0 rule does not apply to it.
		/// </summary>
		public int fps = 45;
		public int guide = 0;
		public int auto = 0;
		public string lang = string.Empty;

		public int BackMusic { get { return bm; } }
		public int EffectMusic { get { return em; } }
		public int Push { get { return push; } }
		public int PostProcessing { get { return pp; } }
		public int FPS { get { return fps; } }
		public int GuideButton { get { return guide; } }
		public int AutoLevelUp { get { return auto; } }
		public string Languge { get { return lang; } }

		/// <summary>
		/// The setters store the value exactly as given, with no range check, so any integer is
		/// kept, not only 1 or 0.
		/// </summary>
		public void SetBackMusic(int value) { bm = value; }
		public void SetEffectMusic(int value) { em = value; }
		public void SetPush(int value) { push = value; }
		public void SetPostProcessing(int value) { pp = value; }
		public void SetFPS(int value) { fps = value; }
		public void SetGuideButton(int value) { guide = value; }
		public void SetAutoLevelUp(int value) { auto = value; }
		public void SetLanguage(string value) { lang = value; }
	}
}
