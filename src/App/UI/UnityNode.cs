/*
 * Wraps one child transform of a screen, keeping its Transform and GameObject and exposing getters
 * for the UI, tween and sound components on that same object.
 */
using UnityEngine;

namespace App.UI
{
	// A named child of a screen (LB*, GO*, SP*: Util.GetAllChild) and the components the screens use on it.
	public class UnityNode
	{
		protected Transform trans;
		protected GameObject go;

		public UnityNode(Transform transform)
		{
			this.trans = transform;
			this.go = transform.gameObject;
		}

		public Transform transform { get { return trans; } }
		public GameObject GameObject { get { return go; } }

		/// <summary>
		/// Each of these getters calls GetComponent on every access and returns null when the
		/// object lacks that component, so a caller using one repeatedly can store the result.
		/// </summary>
		public UILabel Label { get { return go.GetComponent<UILabel>(); } }
		public UISprite Sprite { get { return go.GetComponent<UISprite>(); } }
		public UIGrid Grid { get { return go.GetComponent<UIGrid>(); } }
		public TweenPosition TweenPosition { get { return go.GetComponent<TweenPosition>(); } }
		public TweenRotation TweenRotation { get { return go.GetComponent<TweenRotation>(); } }
		public TweenScale TweenScale { get { return go.GetComponent<TweenScale>(); } }
		public EFUISoundPlay SoundPlay { get { return go.GetComponent<EFUISoundPlay>(); } }
	}
}
