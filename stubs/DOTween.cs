// Stand-in for DOTween (DG.Tweening): the one tween that src/ uses, a transform's local y moved to a
// value over a duration, stepped by the frame loop.
using System.Collections.Generic;
using UnityEngine;
using static System.MathF;

namespace DG.Tweening;

public enum Ease { OutQuad, OutElastic }

public static class ShortcutExtensions
{
	public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
	{
		var tween = new Tweener(target, endValue, duration);
		Tweener.running.Add(tween);
		return tween;
	}
}

public class Tweener(Transform target, float end, float duration)
{
	internal static readonly List<Tweener> running = new();
	float from, elapsed;
	bool relative;
	Ease ease; // OutQuad unless set

	public Tweener SetRelative(bool isRelative)
	{
		relative = isRelative;
		return this;
	}

	public Tweener SetEase(Ease ease)
	{
		this.ease = ease;
		return this;
	}

	internal static void StepAll(float deltaTime) => running.RemoveAll(t => t.Step(deltaTime));

	// Moves the target for this frame; true once the duration is over or the target is gone.
	bool Step(float deltaTime)
	{
		if (!target)
			return true;
		if (elapsed == 0)
			from = target.localPosition.y;
		elapsed += deltaTime;
		float t = Min(elapsed / duration, 1), to = relative ? from + end : end;
		float k = t == 1 ? 1 : ease == Ease.OutElastic ? Pow(2, -10 * t) * Sin((t * 10 - .75f) * 2 * PI / 3) + 1 : 1 - (1 - t) * (1 - t);
		target.localPosition = target.localPosition with { y = from + (to - from) * k };
		return t == 1;
	}
}
