// Stand-in for the Unity engine (UnityEngine), from what src/ calls; Engine.cs runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using static System.MathF;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class Object
{
	public string name;
	internal bool destroyed;

	static bool Alive(Object o) => (object)o != null && !o.destroyed;
	public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => Alive(o);

	// Takes effect at the end of the frame.
	public static void Destroy(Object o) => Engine.doomed.Add(o);

	// An active, fresh clone whose fields point at its own parts where the prefab's pointed at its.
	public static T Instantiate<T>(T original) where T : Component
	{
		var source = original.gameObject;
		var copy = new GameObject(source.name + "(Clone)") { layer = source.layer };
		var map = new Dictionary<Object, Object> { [source] = copy };
		copy.components.Clear();
		foreach (var c in source.components)
			map[c] = copy.Attach((Component)c.MemberwiseClone());
		foreach (var c in copy.components)
		{
			foreach (var f in c.GetType().GetFields(Engine.Any))
				if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mine))
					f.SetValue(c, mine);
			Engine.Send(c, "Awake");
		}
		return (T)map[original];
	}
}

public class GameObject : Object
{
	internal readonly List<Component> components = new();
	public int layer;
	public bool activeSelf { get; private set; } = true;
	public Transform transform => (Transform)components[0];

	public GameObject(string name)
	{
		this.name = name;
		Attach(new Transform());
		Engine.Objects.Add(this);
	}

	internal Component Attach(Component c)
	{
		components.Add(c);
		c.gameObject = this;
		return c;
	}

	public T AddComponent<T>() where T : Component, new()
	{
		var c = (T)Attach(new T());
		// Reset is sent here too, which Unity does only in the editor, so a script's Reset runs
		// before its Awake.
		Engine.Send(c, "Reset");
		Engine.Send(c, "Awake");
		return c;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	/// <summary>
	/// Only flips the flag; Unity also sends OnEnable or OnDisable, and Awake on first activation.
	/// </summary>
	public void SetActive(bool value) => activeSelf = value;
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool started;
	public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.Run(this, routine);
	public void StopCoroutine(Coroutine routine) => Engine.routines.Remove(routine);
}

public class ScriptableObject : Object { }

public class Texture2D : Object { }
public class MeshFilter : Component { }

public record struct Vector2(float x, float y)
{
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public record struct Vector3(float x, float y, float z)
{
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public float magnitude => Sqrt(Dot(this, this));
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public class Transform : Component
{
	public Vector3 position, eulerAngles;
	/// <summary>
	/// There is no parenting here, so local and world position are the same, unlike Unity's child
	/// transforms.
	/// </summary>
	public Vector3 localPosition { get => position; set => position = value; }
	public Vector3 forward => Rotate(new(0, 0, 1));
	public Vector3 InverseTransformPoint(Vector3 p)
	{
		p -= position;
		return new(Vector3.Dot(p, Rotate(new(1, 0, 0))), Vector3.Dot(p, Rotate(new(0, 1, 0))), Vector3.Dot(p, forward));
	}

	// Turns v by the Euler angles as Unity does: about z, then x, then y.
	internal Vector3 Rotate(Vector3 v)
	{
		var (x, y, z) = eulerAngles * (PI / 180);
		v = new(v.x * Cos(z) - v.y * Sin(z), v.x * Sin(z) + v.y * Cos(z), v.z);
		v = new(v.x, v.y * Cos(x) - v.z * Sin(x), v.y * Sin(x) + v.z * Cos(x));
		return new(v.x * Cos(y) + v.z * Sin(y), v.y, v.z * Cos(y) - v.x * Sin(y));
	}
}

public static class Mathf
{
	public static int RoundToInt(float f) => (int)Round(f);
}

public static class Time
{
	public static float time, deltaTime, smoothDeltaTime;
}

public record WaitForSeconds(float seconds);

public static class Screen
{
	public const int width = 1920, height = 1080;
}

public record struct Ray(Vector3 origin, Vector3 direction);

public class Camera : Behaviour
{
	/// <summary>
	/// Takes the first camera on any active object, ignoring the MainCamera tag and the enabled
	/// flag that Unity checks.
	/// </summary>
	public static Camera main => Engine.All<Camera>().FirstOrDefault();

	// Through a 60 degree vertical view.
	public Ray ScreenPointToRay(Vector3 p)
	{
		var d = new Vector3(p.x * 2 / Screen.width - 1, p.y * 2 / Screen.height - 1, 1 / Tan(PI / 6));
		d.x *= (float)Screen.width / Screen.height;
		return new(transform.position, transform.Rotate(d * (1 / d.magnitude)));
	}
}

public record struct LayerMask(int value)
{
	public static implicit operator int(LayerMask m) => m.value;
}

public record struct RaycastHit(Collider collider, Vector3 point);

public record Collision(Transform transform);

// A sphere around its object's position.
public class Collider : Component
{
	public float radius = .5f;
	public bool isTrigger;
}

public class Rigidbody : Component
{
	/// <summary>
	/// Bodies only move by their velocity: no gravity, drag or collision response, unlike Unity's
	/// defaults.
	/// </summary>
	public Vector3 velocity;
	public float mass = 1;
	public Vector3 position { get => transform.position; set => transform.position = value; }

	// The force acts for one fixed step of 0.02 s.
	public void AddForce(Vector3 force) => velocity += force * (.02f / mass);
}

public class SpringJoint : Component
{
	public Rigidbody connectedBody;
	public Vector3 connectedAnchor;
}

public class LineRenderer : Behaviour
{
	readonly Vector3[] points = new Vector3[2];
	public void SetPosition(int index, Vector3 p) => points[index] = p;
	public Vector3 GetPosition(int index) => points[index];
}

public static class Physics
{
	// The nearest sphere within maxDistance whose object's layer is in the mask.
	public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
	{
		hit = default;
		foreach (var c in Engine.All<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) == 1))
		{
			var o = c.transform.position - ray.origin;
			float t = Vector3.Dot(o, ray.direction), miss = Vector3.Dot(o, o) - t * t - c.radius * c.radius;
			t -= Sqrt(Max(0, -miss));
			if (miss <= 0 && t >= 0 && t <= maxDistance)
				(maxDistance, hit) = (t, new(c, ray.origin + ray.direction * t));
		}
		return hit.collider;
	}
}

public enum KeyCode { E = 101, Mouse0 = 323 }

public static class Input
{
	internal static readonly HashSet<KeyCode> down = new();
	public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
}

public static class Application
{
	public static void Quit() => Engine.HasQuit = true;
}
