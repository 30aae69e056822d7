// Stand-in for the Unity engine, not the engine itself: the objects of the loaded scene, the
// messages the engine sends to scripts, asset loading, scenes, saved settings, input, screen and time.
// The example program does the engine's part: it builds the scene and sets input, screen and time.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		// There is no art: every asset is a blank unit box named after it, holding the components
		// that scripts ask of an asset (renderer with its material, text, sprite, sound, collider).
		public static Object Instantiate (Object original)
		{
			GameObject copy = new GameObject(original.name);
			copy.AddComponent<SpriteRenderer>().sharedMaterial = new Material();
			copy.AddComponent<TextMesh>();
			copy.AddComponent<AudioSource>();
			copy.AddComponent<BoxCollider>().isTrigger = true;
			return copy;
		}
	}

	public class GameObject : Object
	{
		// The objects of the loaded scene; loading another scene starts a new list.
		public static List<GameObject> scene = new List<GameObject>();

		List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject FindWithTag (string tag)
		{
			return scene.Find(g => g.tag == tag);
		}

		// Calls the method of that name, private ones too, on every script of the object.
		public void SendMessage (string methodName, object value = null)
		{
			foreach(MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
	}

	// Position follows the parent's; rotation is kept but not applied.
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
	}

	public static class Resources
	{
		public static Object Load (string path)
		{
			return new Object { name = path.Substring(path.LastIndexOf('/') + 1) };
		}
	}

	public static class Application
	{
		// The scene last asked for; the example loads it after the frame.
		public static string requestedLevel;

		public static void LoadLevel (string name)
		{
			requestedLevel = name;
		}
	}

	// Kept in a small text file, a "key=value" line each.
	public static class PlayerPrefs
	{
		public static string path = "playerprefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values => values ??= File.Exists(path)
			? File.ReadAllLines(path).Select(r => r.Split('=')).ToDictionary(r => r[0], r => int.Parse(r[1]))
			: new Dictionary<string, int>();

		public static int GetInt (string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out int found) ? found : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			Values[key] = value;
			File.WriteAllLines(path, Values.Select(v => v.Key + "=" + v.Value));
		}

		public static void DeleteAll ()
		{
			values = new Dictionary<string, int>();
			File.Delete(path);
		}
	}

	// Input, Screen and Time hold what the example sets each frame.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButton;
		public static bool mouseButtonUp;

		public static bool GetMouseButton (int button) => mouseButton;
		public static bool GetMouseButtonUp (int button) => mouseButtonUp;
	}

	public static class Screen
	{
		public static int width;
		public static int height;
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}
}
