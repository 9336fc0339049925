// Stand-ins for Unity's built-in components. Physics, animation, audio and rendering are not
// simulated: each component holds what is set on it. The Animator answers with the state that
// the host puts it in (Host.SetState) and keeps the triggers set on it (Host.Triggers).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool on = true;

		public bool enabled { get => on; set => on = value; }
	}

	public sealed class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public sealed class BoxCollider2D : Collider2D { }

	public sealed class Rigidbody2D : Component
	{
		public bool isKinematic { get; set; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m;
		[SerializeField] int order;

		public Material material { get => m; set => m = value; }
		public int sortingOrder { get => order; set => order = value; }
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite s;

		public Sprite sprite { get => s; set => s = value; }
	}

	public struct AnimatorStateInfo
	{
		string state;

		internal AnimatorStateInfo(string state)
		{
			this.state = state;
		}

		public bool IsName(string name) => name == state;
	}

	public sealed class Animator : Behaviour
	{
		internal string state = "Idle";
		internal readonly List<string> triggers = new List<string>();
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		/// <summary>
		/// The stored speed changes nothing here, since no animation runs; in Unity a speed of 0
		/// freezes the Animator.
		/// </summary>
		public float speed { get; set; } = 1;

		public void SetTrigger(string name) => triggers.Add(name);
		public void SetFloat(string name, float value) => floats[name] = value;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip c;

		public AudioClip clip { get => c; set => c = value; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Pause is called; in Unity it turns false once a non-looping
		/// clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
	}

	public sealed class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float orthographicSize { get; set; } = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			float half = Screen.height / 2f;
			return new Vector3(Screen.width / 2f + d.x / orthographicSize * half, half + d.y / orthographicSize * half, d.z);
		}
	}

	public sealed class Material : Object { }

	public sealed class Sprite : Object { }

	public sealed class AudioClip : Object { }

	public class RuntimeAnimatorController : Object { }

	public sealed class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
