// The engine's host part: builds the scene in code, as the editor would have saved it, plays the
// commands typed on standard input in frames of 1/60 s, and prints each change as it happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Howl;
using TMPro;
using UnityEngine;

/// <summary>
/// Last value printed under each label; Show writes a line only when a value changes, and Build
/// clears it so a rebuilt scene reports everything afresh.
/// </summary>
public static class Example
{
	static readonly Dictionary<string, string> shown = new();

	static GameObject Add(string name, float x = 0, float y = 0, float z = 0)
	{
		var o = new GameObject(name);
		o.transform.position = new(x, y, z);
		return o;
	}

	// Adds a component and sets its serialized fields, given as name, value, name, value...
	static T With<T>(this GameObject o, params object[] fields) where T : Component, new()
	{
		// AddComponent has already sent Awake, so Awake sees default fields; Start, sent on the
		// next Tick, sees the values set here.
		var c = o.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
			Engine.Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

	public static void Build()
	{
		Engine.Reset();
		shown.Clear();
		var player = Add("Player", 0, 1, 0);
		var camera = Add("Camera", 0, 1, 0);
		camera.With<Camera>();
		camera.With<CopyPosition>("_target", player.transform);
		var projectile = Add("Projectile");
		// Inactive objects get no Update or collisions, since Engine.All skips them; clones made
		// by Instantiate start active.
		projectile.SetActive(false);
		projectile.With<Rigidbody>();
		projectile.With<Collider>("radius", .1f);
		player.With<PlayerController>("_ropeRenderer", player.With<LineRenderer>(), "_joint", player.With<SpringJoint>(),
			"_interactionLayers", new LayerMask(1 << 6));
		player.With<PlayerThrow>("_projectileOrigin", camera.transform, "_projectileForce", 1000f,
			"_projectile", projectile.With<Projectile>());
		var panel = Add("Panel");
		Add("UI").With<UIManager>("_prompt", Add("Prompt").With<TextMeshProUGUI>(), "_skeletonTxt", panel.With<TextMeshProUGUI>(),
			"_skeletonGroup", panel, "_textSpeed", .02f);
		var dropoffs = new List<LetterDropoff>();
		foreach (var c in "LAUGH")
		{
			// Spaces the letters 2 apart: L, A, U, G and H get x = -4, -2, 0, 2 and 4.
			float x = dropoffs.Count * 2 - 4;
			var letter = Add($"{c}", x, 3, 6);
			letter.layer = 6;
			var rope = Add($"Rope{c}", x, 6, 6);
			letter.With<Collider>();
			letter.With<Letter>("_rope", rope.With<Rope>("_lineRenderer", rope.With<LineRenderer>(),
				"_joint", rope.With<SpringJoint>("connectedBody", letter.With<Rigidbody>())));
			var hologram = Add($"Hologram{c}", x, 1, -6);
			hologram.With<Rotator>("_rotation", new Vector3(0, 90, 0));
			var dropoff = Add($"Dropoff{c}", x, 1, -6);
			dropoff.With<Collider>("isTrigger", true);
			dropoffs.Add(dropoff.With<LetterDropoff>("_targetLetter", letter.GetComponent<Letter>(),
				"_holoMesh", hologram.With<MeshFilter>(), "_letter", c));
		}
		Add("GameManager").With<GameManager>("_dropoffs", dropoffs.ToArray());
		// One frame so every script gets Start and the first state is printed.
		Frames(1);
	}

	public static void Run(string line)
	{
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var o = w.Length > 1 ? Find(w[1]) : null;
		// The words after the command as floats, NaN where one doesn't parse, so n[0] pairs with
		// w[1]; for wait, NaN fails the >= 0 test and the usage line prints.
		var n = w.Skip(1).Select(s => float.TryParse(s, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
		if (w is ["wait", _] && n[0] >= 0)
			Frames((int)MathF.Round(n[0] * 60));
		else if (w is ["aim", _] && o)
		{
			var d = o.transform.position - Camera.main.transform.position;
			// Pitch from the height difference over the horizontal distance, yaw from x over z, in
			// degrees: from (0, 1, 0) to L at (-4, 3, 6), d = (-4, 2, 6) gives about -15.5 and
			// -33.7.
			Camera.main.transform.eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) * (180 / MathF.PI);
			Frames(1);
		}
		else if (w is ["e"] or ["click"])
		{
			// The press lasts one tick, so the single frame that follows is the one in which
			// scripts see it.
			Engine.Press(w[0] == "e" ? KeyCode.E : KeyCode.Mouse0);
			Frames(1);
		}
		else if (w is ["move", _, _, _, _] && o && !n.Skip(1).Any(float.IsNaN))
		{
			// Coordinates are n[1] to n[3] because n[0] is the object name; any NaN among them
			// sends the usage line instead.
			o.transform.position = new(n[1], n[2], n[3]);
			Frames(1);
		}
		else
			Console.WriteLine("usage: wait SECONDS | aim NAME | e | click | move NAME X Y Z");
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.HasQuit; i++)
		{
			Engine.Tick(1 / 60f);
			var prompt = Find("Prompt");
			Show("prompt", prompt.activeSelf ? prompt.GetComponent<TextMeshProUGUI>().text : "none");
			var said = Find("Panel").GetComponent<TextMeshProUGUI>();
			// Tags are stripped so only shown characters count against maxVisibleCharacters; Cal's
			// line prints once fully shown, and a panel below y -499 is reported as away.
			var text = Regex.Replace(said.text, "<[^>]*>", "");
			if (said.transform.position.y < -499)
				Show("Cal", "(panel away)");
			else if (text != "" && said.maxVisibleCharacters >= text.Length)
				Show("Cal", text);
			var tether = Find("Player").GetComponent<LineRenderer>();
			Show("tether", tether.enabled ? $"{tether.GetPosition(0)} to {tether.GetPosition(1)}" : "none");
			// A letter counts as on its rope while both the letter and its rope object still
			// exist.
			Show("on ropes", string.Join(" ", "LAUGH".Where(c => Find($"{c}") && Find($"Rope{c}"))));
			Show("delivered", string.Join(" ", "LAUGH".Where(c => Find($"Dropoff{c}").GetComponent<LetterDropoff>().Completed)));
			if (Engine.HasQuit)
				Show("game", "quit");
		}
	}

	static void Show(string what, string value)
	{
		if (shown.TryGetValue(what, out var old) && old == value)
			return;
		shown[what] = value;
		// Time.time to two decimals, e.g. [0.05] on the third frame.
		Console.WriteLine($"[{Time.time:F2}] {what}: {value}");
	}

	public static void Main()
	{
		Build();
		for (string line; !Engine.HasQuit && (line = Console.ReadLine()) != null;)
			Run(line);
	}
}
