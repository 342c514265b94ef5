// Stand-in for Unity's engine (UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, AsyncOperation): coroutines stepped by the Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Game time: scaled by Time.timeScale.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { Frame, Scaled, Unscaled, EndOfFrame, Other }

		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly bool invoke;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		Wait wait;
		int frame;        // the frame it last yielded in
		double until;     // end of a WaitForSeconds(Realtime)
		Coroutine other;  // a coroutine it waits for

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName, bool invoke)
		{
			this.owner = owner;
			this.methodName = methodName;
			this.invoke = invoke;
			if (routine != null) stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.running.Remove(this);
		}

		// Whether its wait is over: in the frame's coroutine pass, or (endOfFrame) after the frame's LateUpdate.
		internal bool Ready(bool endOfFrame)
		{
			if (endOfFrame) return wait == Wait.EndOfFrame;
			switch (wait)
			{
				case Wait.Frame: return Time.frameCount > frame;
				case Wait.Scaled: return Time.frameCount > frame && Time.scaled + 1e-5 >= until;
				case Wait.Unscaled: return Time.frameCount > frame && Time.unscaled + 1e-5 >= until;
				case Wait.Other: return other.done;
				default: return false;
			}
		}

		// Runs to the next yield (into nested IEnumerators at once); an exception ends it and is logged.
		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { Stop(); return; }
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				frame = Time.frameCount;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds ws) { wait = Wait.Scaled; until = Time.scaled + ws.seconds; }
				else if (y is WaitForSecondsRealtime wr) { wait = Wait.Unscaled; until = Time.unscaled + wr.seconds; }
				else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
				else if (y is Coroutine c) { wait = Wait.Other; other = c; }
				else wait = Wait.Frame;
				return;
			}
		}
	}
}
