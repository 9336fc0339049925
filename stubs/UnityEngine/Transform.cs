// Stand-in for UnityEngine.Transform: the scene's hierarchy and positions. Positions and scales
// compose through the parents as in Unity; rotation is not modelled (always identity).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Quaternion rotation => Quaternion.identity;
		/// <summary>
		/// These are fixed world axes here, while Unity turns them with the transform's rotation.
		/// </summary>
		public Vector3 right => Vector3.right;
		public Vector3 up => new Vector3(0, 1, 0);
		public int childCount => children.Count;

		internal Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
			set => localPosition = parentT == null ? value : Vector3.Unscale(value - parentT.position, parentT.lossyScale);
		}

		public Transform parent
		{
			get => parentT;
			set
			{
				Vector3 pos = position;
				Vector3 scale = lossyScale;
				if (parentT != null) parentT.children.Remove(this);
				else Engine.roots.Remove(gameObject);
				parentT = value;
				Engine.changes++;
				if (value != null) value.children.Add(this);
				else Engine.roots.Add(gameObject);
				localScale = value == null ? scale : Vector3.Unscale(scale, value.lossyScale);
				position = pos;
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.gameObject.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public void Translate(Vector3 translation)
		{
			position += translation;
		}
	}
}
