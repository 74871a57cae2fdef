// Stand-in for the Unity engine: only what the project calls, no physics or rendering; PlayerLoop plays the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		internal Object Clone() => (Object)MemberwiseClone();

		public static T FindObjectOfType<T>() where T : Object => GameObject.All.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

		public static T Instantiate<T>(T original) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			(original as GameObject ?? (original as Component).gameObject).Copy(map);
			foreach (var copy in map.Values)
				for (var type = copy.GetType(); type != null; type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.GetValue(copy) is Object value && map.TryGetValue(value, out var mapped))
							field.SetValue(copy, mapped);
			foreach (var (source, copy) in map)
				if (source is GameObject gameObject)
					((GameObject)copy).SetActive(gameObject.activeSelf);
			return (T)map[original];
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> All = new();
		internal List<Component> components = new();

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is not
		/// defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform => (Transform)components[0];

		public GameObject(string name)
		{
			this.name = name;
			All.Add(this);
			AddComponent<Transform>();
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component
		{
			var component = Activator.CreateInstance<T>();
			component.gameObject = this;
			components.Add(component);
			if (activeSelf)
				(component as MonoBehaviour)?.Enable();
			return component;
		}

		/// <summary>
		/// No OnDisable is called here, unlike Unity, and children keep their own active state
		/// instead of following their parent.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			if (value)
				foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
					behaviour.Enable();
		}

		public void SendMessage(string methodName, object value)
		{
			if (activeSelf)
				foreach (var component in components.ToArray())
					component.Call(methodName, value);
		}

		internal void Copy(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name) { tag = tag, activeSelf = false };
			map[this] = copy;
			copy.components = components.Select(c => (Component)(map[c] = c.Clone())).ToList();
			foreach (var child in All.ToArray())
				if (child.transform.parent == transform)
					child.Copy(map);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal void Call(string method, params object[] args) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		internal void Enable()
		{
			if (!awoken)
			{
				awoken = true;
				Call("Awake");
			}
			Call("OnEnable");
		}
	}

	public class Transform : Component
	{
		internal Transform parent;
		private Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Offsets only by the parent's position, whereas Unity also applies the parent's rotation
		/// and scale.
		/// </summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Vector3 forward
		{
			get
			{
				var f = N.Vector3.Transform(N.Vector3.UnitZ, rotation.value);
				return new Vector3(f.X, f.Y, f.Z);
			}
		}

		public void SetParent(Transform parent)
		{
			var world = position;
			this.parent = parent;
			position = world;
		}

		public Transform GetChild(int index) => GameObject.All.Select(g => g.transform).Where(t => t.parent == this).ElementAt(index);

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var a = axis.normalized;
			rotation.value = N.Quaternion.CreateFromAxisAngle(new N.Vector3(a.x, a.y, a.z), angle * MathF.PI / 180f) * rotation.value;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;

		/// <summary>
		/// Ignores the mode and the mass: velocity gains force × 0.02 directly, while Unity's Force
		/// mode divides by mass.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force * Time.deltaTime;
	}

	public class Collider : Component
	{
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 zero => new(0f, 0f, 0f);
		public static Vector3 one => new(1f, 1f, 1f);
		public static Vector3 up => new(0f, 1f, 0f);
		public static Vector3 forward => new(0f, 0f, 1f);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;

		public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Reflect(Vector3 direction, Vector3 normal) => direction - 2f * (direction.x * normal.x + direction.y * normal.y + direction.z * normal.z) * normal;

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		internal N.Quaternion value;

		public static Quaternion identity => new() { value = N.Quaternion.Identity };
	}

	public enum Space { World }

	public enum ForceMode { Force, Acceleration }

	public static class Mathf
	{
		public static float Abs(float f) => MathF.Abs(f);
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 s every frame, whereas Unity measures the real frame time.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	/// <summary>
	/// Kept in memory only and lost at exit, whereas Unity saves them to disk.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> ints = new();

		public static int GetInt(string key) => ints.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public class SerializeField : Attribute
	{
	}

	public class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
	}

	public static class PlayerLoop
	{
		public static void Load()
		{
			foreach (var method in typeof(PlayerLoop).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
				if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
					method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		/// <summary>
		/// Runs exactly one FixedUpdate per frame, whereas Unity runs zero or more on its fixed
		/// timestep.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			foreach (var step in new[] { "Start", "FixedUpdate", "Update" })
				foreach (var behaviour in GameObject.All.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
					if (behaviour.gameObject.activeSelf && (step != "Start" || !behaviour.started))
					{
						behaviour.started = true;
						behaviour.Call(step);
					}
		}
	}
}
