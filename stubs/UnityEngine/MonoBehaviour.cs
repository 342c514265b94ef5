// Stand-in for Unity's engine (UnityEngine.MonoBehaviour): script base; messages are sent by the Engine by reflection; coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal readonly List<Coroutine> running = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null, false); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			for (System.Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != methodName || n > 1 || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
					var routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, n == 0 ? null : new[] { value }, null);
					return Begin(routine, methodName, false);
				}
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		internal Coroutine Begin(IEnumerator routine, string methodName, bool invoke)
		{
			if (!invoke && (object)gameObject != null && !gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine, methodName, invoke);
			running.Add(c);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal void StopAll(bool invokesToo)
		{
			foreach (Coroutine c in running.ToArray()) if (invokesToo || !c.invoke) c.Stop();
		}

		// Calls the method (any visibility) after time seconds of game time.
		public void Invoke(string methodName, float time) { Begin(Invoking(methodName, time, -1f), methodName, true); }

		IEnumerator Invoking(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Engine.Send(this, methodName);
				if (repeatRate < 0f) yield break;
				yield return new WaitForSeconds(repeatRate);
			}
		}
	}
}
