// Stand-in for the Unity engine's frame loop, the host's part, with what the scene loader and tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public record Coroutine(MonoBehaviour owner, IEnumerator body)
{
	internal float until;
}

public static class Engine
{
	internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	public static readonly List<GameObject> Objects = new();
	internal static readonly List<Object> doomed = new();
	internal static readonly List<Coroutine> routines = new();
	static HashSet<(Collider, Collider)> touching = new();
	public static bool HasQuit { get; internal set; }

	public static void Reset()
	{
		Objects.Clear();
		routines.Clear();
		DG.Tweening.Tweener.running.Clear();
		Time.time = 0;
		HasQuit = false;
	}

	// Holds the key or mouse button down for the next frame only.
	public static void Press(KeyCode key) => Input.down.Add(key);

	// Sets a [SerializeField] field by name, as the scene loader does.
	public static void Set(Object target, string field, object value) => target.GetType().GetField(field, Any).SetValue(target, value);

	public static void Tick(float deltaTime)
	{
		Time.time += deltaTime;
		Time.deltaTime = Time.smoothDeltaTime = deltaTime;
		var waiting = routines.ToList();
		var live = All<MonoBehaviour>().Where(b => b.enabled).ToList();
		foreach (var b in live.Where(b => !b.started))
		{
			b.started = true;
			Send(b, "Start");
		}
		live.ForEach(b => Send(b, "Update"));
		foreach (var r in waiting.Where(r => Time.time >= r.until && routines.Contains(r)))
			Resume(r);
		DG.Tweening.Tweener.StepAll(deltaTime);
		foreach (var b in All<Rigidbody>())
			b.position += b.velocity * deltaTime;
		var colliders = All<Collider>().ToList();
		var now = new HashSet<(Collider, Collider)>();
		foreach (var a in colliders)
			foreach (var b in colliders.SkipWhile(c => c != a).Skip(1))
				if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius
					&& (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) && now.Add((a, b)) && !touching.Contains((a, b)))
				{
					Meet(a, b);
					Meet(b, a);
				}
		touching = now;
		foreach (var o in doomed.Concat(doomed.OfType<GameObject>().SelectMany(g => g.components)))
			o.destroyed = true;
		Objects.RemoveAll(o => o.destroyed);
		routines.RemoveAll(r => !r.owner);
		doomed.Clear();
		Input.down.Clear();
	}

	// Spheres that start to overlap, one with a Rigidbody: as triggers where either is one.
	static void Meet(Collider a, Collider b)
	{
		foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
			if (a.isTrigger || b.isTrigger)
				Send(m, "OnTriggerEnter", b);
			else
				Send(m, "OnCollisionEnter", new Collision(b.transform));
	}

	internal static IEnumerable<T> All<T>() => Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>());

	// Calls a script's message method; an IEnumerator it returns runs as a coroutine.
	internal static void Send(Component c, string message, params object[] args)
	{
		try
		{
			if (c.GetType().GetMethod(message, Any)?.Invoke(c, args) is IEnumerator e)
				Run((MonoBehaviour)c, e);
		}
		catch (TargetInvocationException e)
		{
			Console.Error.WriteLine(e.InnerException);
		}
	}

	internal static Coroutine Run(MonoBehaviour owner, IEnumerator body)
	{
		var r = new Coroutine(owner, body);
		routines.Add(r);
		Resume(r);
		return r;
	}

	// Runs to the next yield: null waits a frame, WaitForSeconds until its time has passed.
	static void Resume(Coroutine r)
	{
		try
		{
			if (r.body.MoveNext())
			{
				r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
				return;
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e);
		}
		routines.Remove(r);
	}
}
