// Stand-in for the Unity engine's UnityEngine.Transform (the engine can't be had here; see README).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Parent/children hierarchy and local position, rotation and scale; world values go through the parents.
	public class Transform : Component, IEnumerable
	{
		Transform parentValue;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		internal Transform[] ChildArray()
		{
			return children.ToArray();
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}

		// Child by name, or by path "a/b" through the children (inactive ones too).
		public Transform Find(string n)
		{
			Transform node = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in node.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				node = next;
			}
			return node;
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		// Moving under an inactive (or active) parent sends OnDisable (or Awake / OnEnable) as the active state changes.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentValue))
				return;
			for (Transform node = parent; node != null; node = node.parentValue)
			{
				if (node == this)
				{
					Debug.LogError("Transform.SetParent: '" + name + "' can't be its own parent.");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasLive = gameObject.isLive;
			Detach();
			if (parent != null)
				Attach(parent);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			bool isLive = gameObject.isLive;
			if (wasLive && !isLive)
				PlayerLoop.Deactivate(gameObject);
			else if (!wasLive && isLive)
				PlayerLoop.Activate(gameObject);
		}

		internal void Attach(Transform parent)
		{
			parentValue = parent;
			parent.children.Add(this);
		}

		internal void Detach()
		{
			if (parentValue != null)
				parentValue.children.Remove(this);
			parentValue = null;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
				child.SetParent(null, true);
		}

		public int GetSiblingIndex()
		{
			// A root object always gives 0 here, whereas in Unity it gets its place among the
			// scene's root objects.
			return parentValue == null ? 0 : parentValue.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// On a root object this does nothing here, while Unity moves it within the scene's
			// list of root objects.
			if (parentValue == null)
				return;
			List<Transform> siblings = parentValue.children;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		public void SetAsLastSibling()
		{
			if (parentValue != null)
				SetSiblingIndex(parentValue.children.Count);
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		/// <summary>
		/// This is internal here but public in Unity. It multiplies each axis's scale down the
		/// parent chain and ignores rotation, so a parent turned 90 degrees with scale (2, 1, 1)
		/// still gives a child an x scale of 2.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = parentValue == null ? position : parentValue.InverseTransformPoint(position);
			Vector3 local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Divide(local.x, localScale.x), Divide(local.y, localScale.y), Divide(local.z, localScale.z));
		}

		// Moves along the object's own axes.
		public void Translate(float x, float y, float z)
		{
			position = position + rotation * new Vector3(x, y, z);
		}

		// Turns about the object's own axes by Euler angles in degrees.
		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
