// Stand-in for the Unity engine, not the engine itself: camera, animation, sound and what is drawn.
// Nothing is drawn or heard; the example reads these components to show what a player would see.
using System.Collections.Generic;

namespace UnityEngine
{
	// An orthographic camera over Screen.width x Screen.height, looking along +z.
	public class Camera : Component
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		float pixelsPerUnit => Screen.height / 2f / orthographicSize;

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - Screen.width / 2f) / pixelsPerUnit, centre.y + (position.y - Screen.height / 2f) / pixelsPerUnit, centre.z + position.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 centre = transform.position;
			return new Vector3((position.x - centre.x) * pixelsPerUnit + Screen.width / 2f, (position.y - centre.y) * pixelsPerUnit + Screen.height / 2f, position.z - centre.z);
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
		}
	}

	// Every clip is a blank one-second clip.
	public class Animation : Component
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode;

		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : states[name] = new AnimationState();

		public void CrossFade (string animation, float fadeLength)
		{
			this[animation].startTime = Time.time;
		}
	}

	public class AnimationState
	{
		public float speed = 1;
		internal float startTime;

		public float normalizedTime => (Time.time - startTime) * speed;
	}

	public class AudioSource : Component
	{
		// The sources played since the example last read and cleared this list.
		public static List<AudioSource> played = new List<AudioSource>();
		public float volume = 1;
		public float pitch = 1;

		public void Play ()
		{
			played.Add(this);
		}
	}

	public class Material
	{
		public int renderQueue;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}
}

namespace UnityEngine.UI
{
	// Scripts name this namespace; none of its user interface is used.
	class Text
	{
	}
}
