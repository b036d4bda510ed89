// Stand-in for the Unity engine's UnityEngine.Behaviour (the engine can't be had here; see README).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		// A live MonoBehaviour gets OnEnable / OnDisable when this changes.
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null)
					PlayerLoop.EnabledChanged(behaviour);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && gameObject.activeInHierarchy; }
		}
	}
}
