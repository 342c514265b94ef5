// Stand-in for DOTween (DG.Tweening): the tween engine (DOTween, Tween, Tweener, Sequence), driven by the stand-in engine's frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LogBehaviour { Default }

	public enum RotateMode { FastBeyond360 }

	/// <summary>
	/// Every tween not inside a sequence plays on its own (autoplay) from the frame it is made,
	/// advanced once per frame by Engine.Updated with Time.deltaTime (Time.unscaledDeltaTime after
	/// SetUpdate(true)). Engine.Resetting drops every tween.
	/// </summary>
	public static class DOTween
	{
		static readonly List<Tween> playing = new List<Tween>();
		static bool hooked;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			Hook();
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			int count = 0;
			foreach (Tween t in playing.ToArray())
				count += t.KillTarget(targetOrId, complete);
			return count;
		}

		public static int KillAll(bool complete = false)
		{
			Tween[] all = playing.ToArray();
			foreach (Tween t in all) t.KillNow(complete);
			playing.Clear();
			return all.Length;
		}

		public static int PauseAll()
		{
			foreach (Tween t in playing) t.paused = true;
			return playing.Count;
		}

		public static int PlayAll()
		{
			foreach (Tween t in playing) t.paused = false;
			return playing.Count;
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			Hook();
			playing.Add(tween);
			return tween;
		}

		// A tween appended to a sequence is run by the sequence only.
		internal static void Remove(Tween tween)
		{
			playing.Remove(tween);
		}

		static void Hook()
		{
			if (hooked) return;
			hooked = true;
			Engine.Updated += Update;
			Engine.Resetting += Clear;
		}

		static void Clear()
		{
			playing.Clear();
			Engine.Updated -= Update;
			Engine.Resetting -= Clear;
			hooked = false;
		}

		static void Update()
		{
			float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
			foreach (Tween t in playing.ToArray())
			{
				if (t.killed || t.completed || t.paused) continue;
				try
				{
					t.Advance(t.unscaled ? unscaled : scaled);
				}
				catch (Exception e)
				{
					// As in Unity, an exception in a tween's callback is logged and the frame goes on.
					Debug.LogException(e);
					t.killed = true;
				}
			}
			playing.RemoveAll(t => t.killed || t.completed);
		}
	}

	public abstract class Tween
	{
		// Frame steps add up with float error; a time this close to the end counts as there.
		internal const float Epsilon = 1e-4f;
		internal object target;
		internal float delay, delayLeft;
		internal int loops = 1, loopsDone;
		internal bool relative, unscaled, paused, started, killed, completed;
		internal TweenCallback onComplete;

		/// <summary>Reads the start values (when the tween starts, after its delay).</summary>
		internal abstract void Begin();
		/// <summary>Runs one loop on by dt; the time left over once the loop is done, else -1.</summary>
		internal abstract float Body(float dt);
		/// <summary>Jumps the current loop to its end.</summary>
		internal abstract void EndBody();
		internal abstract void Rewind();

		/// <summary>The time left over once the tween is done (or stopped), else -1.</summary>
		internal float Advance(float dt)
		{
			if (killed || completed) return 0f;
			if (delayLeft > 0f)
			{
				delayLeft -= dt;
				if (delayLeft > Epsilon) return -1f;
				dt = Math.Max(0f, -delayLeft);
				delayLeft = 0f;
			}
			// A tween whose target was destroyed stops without completing.
			if (target is UnityEngine.Object o && o == null)
			{
				killed = true;
				return 0f;
			}
			if (!started)
			{
				started = true;
				Begin();
			}
			while (true)
			{
				float left = Body(dt);
				if (left < 0f || killed) return -1f;
				loopsDone++;
				if (loops >= 0 && loopsDone >= loops)
				{
					completed = true;
					onComplete?.Invoke();
					return left;
				}
				Rewind();
				if (left <= 0f) return -1f;
				dt = left;
			}
		}

		internal void KillNow(bool complete)
		{
			if (killed || completed) return;
			if (complete)
			{
				if (!started)
				{
					started = true;
					Begin();
				}
				EndBody();
				completed = true;
				onComplete?.Invoke();
			}
			killed = true;
		}

		internal virtual int KillTarget(object t, bool complete)
		{
			if (killed || completed || !ReferenceEquals(target, t)) return 0;
			KillNow(complete);
			return 1;
		}

		// Back to its state before it ran, for a sequence's next loop.
		internal void Reset()
		{
			started = killed = completed = false;
			loopsDone = 0;
			delayLeft = delay;
			Rewind();
		}
	}

	public class Tweener : Tween
	{
		readonly float duration;
		readonly Func<bool, Action<float>> setup;
		Action<float> apply;
		float time;

		/// <summary>setup reads the start value (told whether the end is relative) and returns
		/// the setter for a progress from 0 to 1.</summary>
		internal Tweener(object target, float duration, Func<bool, Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
		}

		internal override void Begin() { apply = setup(relative); }

		internal override float Body(float dt)
		{
			time += dt;
			if (time >= duration - Epsilon)
			{
				apply(1f);
				return Math.Max(0f, time - duration);
			}
			apply(time / duration);
			return -1f;
		}

		internal override void EndBody() { apply(1f); }

		internal override void Rewind() { time = 0f; }
	}

	public class Sequence : Tween
	{
		// Each step is a Tween or a TweenCallback.
		internal readonly List<object> steps = new List<object>();
		int index;

		internal override void Begin() { }

		internal override float Body(float dt)
		{
			while (index < steps.Count && !killed)
			{
				object step = steps[index];
				if (step is Tween tween)
				{
					float left = tween.Advance(dt);
					if (left < 0f) return -1f;
					dt = left;
					index++;
				}
				else
				{
					index++;
					((TweenCallback)step)();
				}
			}
			return killed ? -1f : dt;
		}

		internal override void EndBody()
		{
			while (index < steps.Count)
			{
				object step = steps[index++];
				if (step is Tween tween) tween.KillNow(true);
				else ((TweenCallback)step)();
			}
		}

		internal override void Rewind()
		{
			index = 0;
			foreach (object step in steps)
				if (step is Tween tween) tween.Reset();
		}

		internal override int KillTarget(object t, bool complete)
		{
			int count = 0;
			foreach (object step in steps)
				if (step is Tween tween) count += tween.KillTarget(t, complete);
			return count + base.KillTarget(t, complete);
		}
	}
}
