// Stand-in for Unity 5's UnityEngine (not Unity): physics on flat ground, navigation, and plain holders for
// audio, animation, light and rendering; input, screen, application, prefs and log as the host sets them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 min, max;
		public Bounds(Vector3 center, Vector3 size) { min = center - size / 2; max = center + size / 2; }
		public bool Contains(Vector3 p) => p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

		// Distance along the ray to the box, or -1 when missed (a ray that starts inside does not hit it).
		internal float Hit(Ray r)
		{
			if (Contains(r.origin)) return -1;
			float near = 0, far = float.MaxValue;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return -1; continue; }
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far ? near : -1;
		}
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Ignores rotation and parent scale, unlike Unity's world-space bounds.
		/// </summary>
		public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.localScale));
	}

	public class BoxCollider : Collider { }

	public class CharacterController : Collider
	{
		public bool isGrounded;
		public CharacterController() { size = new Vector3(1, 2, 1); }

		// The stand-in's world is flat ground at y = 0.
		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) p.y = 0;
			transform.position = p;
		}
	}

	public enum ForceMode { Force }

	public class Rigidbody : Component
	{
		/// <summary>
		/// Does nothing here, where Unity would push the body.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity) =>
			Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.layer != 2).Select(c => new RaycastHit { collider = c, distance = c.bounds.Hit(ray), point = ray.GetPoint(c.bounds.Hit(ray)) })
				.Where(h => h.distance >= 0 && h.distance <= maxDistance).ToArray();
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) => RaycastAll(new Ray(origin, direction), maxDistance);
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		bool hasPath, stopped;
		Vector3 _destination;
		public bool SetDestination(Vector3 target) { _destination = target; hasPath = true; stopped = false; return true; }
		public void Stop() => stopped = true;
		public void Resume() => stopped = false;

		/// <summary>
		/// Moves straight toward the destination at speed, with no path, obstacles or acceleration,
		/// unlike Unity's agent, which follows the baked NavMesh.
		/// </summary>
		void Update()
		{
			Vector3 to = new Vector3(_destination.x, transform.position.y, _destination.z) - transform.position;
			if (!hasPath || stopped || to.magnitude <= 1e-3f) return;
			transform.rotation = Quaternion.LookRotation(to);
			transform.position = Vector3.MoveTowards(transform.position, transform.position + to, speed * Time.deltaTime);
		}
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000;
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
		public Ray ScreenPointToRay(Vector3 p)
		{
			// Uses a fixed 60° vertical field of view, since this stub camera has no fieldOfView;
			// Unity uses the camera's own.
			float k = Mathf.Sin(30 * Mathf.Deg2Rad) / Mathf.Cos(30 * Mathf.Deg2Rad) / (Screen.height / 2f);
			return new Ray(transform.position, transform.rotation * new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, 1));
		}
	}

	public class AudioListener : Behaviour { }
	public class Skybox : Behaviour { }
	public class Light : Behaviour { public float intensity = 1; }

	public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
	public class Texture : Object { }
	/// <summary>
	/// Width and height are ignored here.
	/// </summary>
	public class Texture2D : Texture { public Texture2D(int width, int height) { } }
	public class Material : Object
	{
		public Texture mainTexture;
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Behaviour { public Material material; }
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip, lastPlayed;
		public int plays;
		public void Play() { lastPlayed = clip; plays++; }
		/// <summary>
		/// Does nothing here, unlike Unity, which stops the playing clip.
		/// </summary>
		public void Stop() { }
		public void PlayOneShot(AudioClip c) { lastPlayed = c; plays++; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string n, bool v) => parameters[n] = v;
		public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && (bool)v;
		public void SetInteger(string n, int v) => parameters[n] = v;
		/// <summary>
		/// The trigger stays set here; Unity clears it once a transition consumes it.
		/// </summary>
		public void SetTrigger(string n) => parameters[n] = true;
	}

	public class Animation : Behaviour
	{
		public string lastPlayed;
		public bool Play(string clip) { lastPlayed = clip; return true; }
		public void Stop() { }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseButtonUp;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch GetTouch(int i) => touches[i];
		/// <summary>
		/// Ignores button, so any button reports the one flag the host sets.
		/// </summary>
		public static bool GetMouseButtonUp(int button) => mouseButtonUp;
		public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) ? v : 0;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool lockCursor;
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PixelApocalypse")).FullName;
		public static void LoadLevel(int index) => Engine.pendingLevel = index.ToString();
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	// Saved to a file in persistentDataPath on every change, so a save outlives the process.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");

		static Dictionary<string, string> Prefs()
		{
			if (prefs == null)
				prefs = System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			return prefs;
		}
		static void Set(string key, string value) { Prefs()[key] = value; Save(); }
		static string Get(string key) => Prefs().TryGetValue(key, out string v) ? v : null;

		public static bool HasKey(string key) => Get(key) != null;
		public static void SetFloat(string key, float v) => Set(key, v.ToString("R", CultureInfo.InvariantCulture));
		public static void SetInt(string key, int v) => Set(key, v.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string v) => Set(key, v);
		public static float GetFloat(string key, float def = 0) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : def;
		public static int GetInt(string key, int def = 0) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : def;
		public static string GetString(string key, string def = "") => Get(key) ?? def;
		public static void DeleteAll() { Prefs().Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, Prefs().Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogException(Exception e) => Console.WriteLine(e);
	}
}
