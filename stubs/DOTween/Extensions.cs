// Stand-in for DOTween (DG.Tweening): the control and settings extensions and the shortcut tweens (DOMove, DOFade, DOAnchorPosY, ...).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenExtensions
	{
		public static bool IsPlaying(this Tween t)
		{
			return !t.killed && !t.completed && !t.paused;
		}

		/// <summary>Stops the tween; with complete it first jumps to the end and calls OnComplete.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			t.KillNow(complete);
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.paused = false;
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			DOTween.Remove(t);
			s.steps.Add(t);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.steps.Add(callback);
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = t.delayLeft = delay;
			return t;
		}

		/// <summary>-1 repeats forever; each loop starts again from the start value.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
		{
			t.relative = isRelative;
			return t;
		}

		/// <summary>true: runs on unscaled time (on while Time.timeScale is 0).</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Tweens.Of(target, duration, rel =>
			{
				Vector3 from = target.position, to = rel ? from + endValue : endValue;
				return p => target.position = Tweens.Snap(Vector3.Lerp(from, to, p), snapping);
			});
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Tweens.Float(target, () => target.position.x, x => { Vector3 v = target.position; v.x = x; target.position = v; }, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Tweens.Float(target, () => target.position.y, y => { Vector3 v = target.position; v.y = y; target.position = v; }, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Tweens.Float(target, () => target.localPosition.y, y => { Vector3 v = target.localPosition; v.y = y; target.localPosition = v; }, endValue, duration, snapping);
		}

		/// <summary>Moves to endValue along numJumps arcs that rise jumpPower above the straight line.</summary>
		public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			return Tweens.Of(target, duration, rel =>
			{
				Vector3 from = target.position, to = rel ? from + endValue : endValue;
				int jumps = Math.Max(1, numJumps);
				return p =>
				{
					float f = p * jumps - (float)Math.Floor(p * jumps);
					if (p >= 1f) f = 0f;
					Vector3 v = Vector3.Lerp(from, to, p);
					v.y += jumpPower * 4f * f * (1f - f);
					target.position = Tweens.Snap(v, snapping);
				};
			});
		}

		/// <summary>FastBeyond360: the Euler angles go the whole way from start to end, past 360.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return Tweens.Of(target, duration, rel =>
			{
				Vector3 from = target.eulerAngles, to = rel ? from + endValue : endValue;
				return p => target.rotation = Quaternion.Euler(Vector3.Lerp(from, to, p));
			});
		}

		public static Tweener DOFade(this Material target, float endValue, float duration)
		{
			return Tweens.Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, false);
		}

		/// <summary>Random offsets (on x and y) shrinking to nothing; back at the start at the end.</summary>
		public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool snapping)
		{
			return Tweens.Of(target, duration, rel =>
			{
				Transform t = target.transform;
				Vector3 from = t.position;
				return p =>
				{
					float s = strength * (1f - p);
					Vector3 offset = new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0f);
					t.position = p >= 1f ? from : from + Tweens.Snap(offset, snapping);
				};
			});
		}
	}

	public static class ShortcutExtensions43
	{
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Tweens.Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, false);
		}
	}

	public static class ShortcutExtensions46
	{
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Tweens.Float(target, () => target.anchoredPosition.y, y => { Vector2 v = target.anchoredPosition; v.y = y; target.anchoredPosition = v; }, endValue, duration, snapping);
		}

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return Tweens.Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, false);
		}
	}

	static class Tweens
	{
		// A new tween plays on its own unless it is appended to a sequence.
		internal static Tweener Of(object target, float duration, Func<bool, Action<float>> setup)
		{
			return DOTween.Add(new Tweener(target, duration, setup));
		}

		// A float from its start (read by get when the tween starts) to endValue, written by set.
		internal static Tweener Float(object target, Func<float> get, Action<float> set, float endValue, float duration, bool snapping)
		{
			return Of(target, duration, rel =>
			{
				float from = get(), to = rel ? from + endValue : endValue;
				return p =>
				{
					float v = from + (to - from) * p;
					set(snapping ? (float)Math.Round(v) : v);
				};
			});
		}

		internal static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
		}
	}
}
