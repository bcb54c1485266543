// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts call, and a
// player loop (PlayerLoop) that plays the engine's part for the host. No scene, physics or rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		bool active = true;
		readonly GameObject parent;
		readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name, GameObject parent = null)
		{
			this.name = name;
			this.parent = parent;
			transform = AddComponent<Transform>();
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (parent == null || parent.activeInHierarchy);
		/// <summary>
		/// Only sets the flag, sending no OnEnable or OnDisable, unlike Unity, which calls them
		/// when a behaviour's object is activated or deactivated.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		/// <summary>
		/// Awake is not called here but at the next PlayerLoop.Step, unlike Unity, which calls it
		/// inside AddComponent when the object is active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if (c is MonoBehaviour b)
				PlayerLoop.behaviours.Add(b);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// A message that no behaviour has is dropped silently, unlike Unity, whose default
		/// SendMessage logs an error when there is no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				PlayerLoop.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time) { PlayerLoop.invokes.Add((this, methodName, Time.time + time)); }
		public void CancelInvoke(string methodName) { PlayerLoop.invokes.RemoveAll(i => i.Item1 == this && i.Item2 == methodName); }

		public void StartCoroutine(IEnumerator routine)
		{
			if (PlayerLoop.MoveNext(routine))
				PlayerLoop.coroutines.Add((routine, PlayerLoop.steps));
		}

		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>
	/// The engine's own part: fixed steps of Time.deltaTime, kept in pace with the wall clock.
	/// </summary>
	public static class PlayerLoop
	{
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<(MonoBehaviour, string, float)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<(IEnumerator, long)> coroutines = new List<(IEnumerator, long)>();
		internal static long steps;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double next;

		public static void Step()
		{
			double wait = next - clock.Elapsed.TotalSeconds;
			if (wait > 0)
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			next = Math.Max(next, clock.Elapsed.TotalSeconds) + Time.deltaTime;
			steps++;
			Time.time += Time.deltaTime;

			List<MonoBehaviour> fresh = behaviours.Where(b => !b.started && Live(b)).ToList();
			foreach (MonoBehaviour b in fresh)
				Call(b, "Awake");
			foreach (MonoBehaviour b in fresh)
			{
				b.started = true;
				Call(b, "Start");
			}
			// Each step runs exactly one FixedUpdate and one Update for each behaviour, unlike
			// Unity, which can run no FixedUpdate or several of them in one frame.
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour b in behaviours.Where(b => b.started && Live(b)).ToList())
					Call(b, message);

			foreach (var due in invokes.Where(i => i.Item3 <= Time.time).ToList())
			{
				invokes.Remove(due);
				Call(due.Item1, due.Item2);
			}

			foreach (var c in coroutines.ToList())
			{
				if (c.Item2 == steps || (c.Item1.Current is WWW www && !www.isDone))
					continue;
				coroutines.Remove(c);
				if (MoveNext(c.Item1))
					coroutines.Add((c.Item1, steps));
			}
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - Time.deltaTime / 2; t += Time.deltaTime)
				Step();
		}

		/// <summary>Sends a message (OnApplicationPause, OnApplicationQuit) to every behaviour.</summary>
		public static void Send(string methodName, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				Call(b, methodName, args);
		}

		/// <summary>Drops the scene's behaviours, invokes and coroutines, for a new scene.</summary>
		public static void Clear()
		{
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
		}

		static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

		internal static bool MoveNext(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return false;
			}
		}

		internal static void Call(MonoBehaviour b, string methodName, params object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 s, Unity's default fixed timestep. In Unity, deltaTime inside Update
		/// follows the actual frame time.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public void Play() { Debug.Log("AudioSource plays " + clip?.name); }
		public void Stop() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("AudioSource plays " + clip?.name + " once"); }
	}

	public class Camera : Behaviour
	{
		static Camera main_;
		/// <summary>
		/// Creates a camera when none exists, unlike Unity, which returns null when no camera is
		/// tagged MainCamera.
		/// </summary>
		public static Camera main => main_ ??= new GameObject("Main Camera").AddComponent<Camera>();
	}

	public class Animation : Behaviour
	{
		string playing;
		public void CrossFade(string animation) { playing = animation; }
		/// <summary>
		/// Stays true until the next CrossFade, unlike Unity, where a clip that does not loop stops
		/// playing at its end.
		/// </summary>
		public bool IsPlaying(string animation) => playing == animation;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		/// <summary>
		/// Adds the force to the velocity at once, unlike Unity, which applies it at the next
		/// physics step, scaled by mass and the timestep.
		/// </summary>
		public void AddForce(float x, float y, float z) { velocity = new Vector3(velocity.x + x, velocity.y + y, velocity.z + z); }
	}

	public class CapsuleCollider : Component
	{
		public Vector3 center;
	}

	public class Collision
	{
		public readonly GameObject gameObject;
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }
	}

	/// <summary>Unity's stored settings, kept in memory only: a restart starts with none.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string url) { Debug.Log("Application opens " + url); }
	}

	public static class Screen
	{
		public static int width, height;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			Debug.Log("Screen " + width + "x" + height);
		}
	}

	/// <summary>A real HTTP request, started at once; a coroutine that yields it waits until it is done.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
		readonly Task<(string, string)> request;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				message.Content = new ByteArrayContent(postData);
				foreach (var h in headers)
					message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			request = Send(message);
		}

		static async Task<(string, string)> Send(HttpRequestMessage message)
		{
			try
			{
				HttpResponseMessage response = await client.SendAsync(message);
				string body = await response.Content.ReadAsStringAsync();
				return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (string.Empty, e.Message);
			}
		}

		public bool isDone => request.IsCompleted;
		public string text => request.Result.Item1;
		public string error => request.Result.Item2;
	}

	public class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			fields.Append(fields.Length == 0 ? string.Empty : "&").Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data => Encoding.UTF8.GetBytes(fields.ToString());
	}

	public class WaitForEndOfFrame { }

	/// <summary>The device bridge: answers GetDeviceID's calls with this device's android_id.</summary>
	public class AndroidJavaObject
	{
		public static string android_id = "5f2c8a1e07b9d364";

		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

		protected static T Answer<T>(string methodName, object[] args)
		{
			if (methodName == "getString" && args.Length == 2 && (string)args[1] == "android_id")
				return (T)(object)android_id;
			return (T)(object)new AndroidJavaObject();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
	}
}
