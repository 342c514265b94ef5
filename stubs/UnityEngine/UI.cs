// Stand-in for Unity UI (UnityEngine.UI): widgets as plain data holders; their events really call the listeners. No drawing, no layout.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		// Fades color.a to alpha over duration seconds (unscaled when ignoreTimeScale), driven by the frame clock.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Fader.Start(this, alpha, duration, ignoreTimeScale);
		}

		sealed class Fader
		{
			static readonly List<Fader> running = new List<Fader>();
			static bool hooked;

			Graphic target;
			float from, to, duration, elapsed;
			bool unscaled;

			internal static void Start(Graphic g, float alpha, float duration, bool unscaled)
			{
				running.RemoveAll(f => ReferenceEquals(f.target, g));
				if (duration <= 0f)
				{
					g.color.a = alpha;
					return;
				}
				if (!hooked)
				{
					hooked = true;
					Engine.Updated += Step;
					Engine.Resetting += () => running.Clear();
				}
				running.Add(new Fader { target = g, from = g.color.a, to = alpha, duration = duration, unscaled = unscaled });
			}

			static void Step()
			{
				foreach (Fader f in running.ToArray())
				{
					if (f.target == null) { running.Remove(f); continue; }
					f.elapsed += f.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
					float t = Mathf.Clamp01(f.elapsed / f.duration);
					f.target.color.a = f.from + (f.to - f.from) * t;
					if (t >= 1f) running.Remove(f);
				}
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		// What a click or tap needs: active, enabled and interactable.
		internal bool Clickable()
		{
			return interactable && enabled && gameObject.activeInHierarchy;
		}
	}

	// Events live beside their widget, not in a field, so that a copy made by Instantiate starts with
	// its own empty event (Unity copies no listeners added at run time).
	internal static class EventOf<TOwner, TEvent> where TOwner : class where TEvent : class, new()
	{
		static readonly ConditionalWeakTable<TOwner, TEvent> table = new ConditionalWeakTable<TOwner, TEvent>();

		internal static TEvent Get(TOwner owner) { return table.GetValue(owner, o => new TEvent()); }

		internal static void Set(TOwner owner, TEvent value)
		{
			table.Remove(owner);
			table.Add(owner, value);
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
			public ButtonClickedEvent() { }
		}

		public ButtonClickedEvent onClick
		{
			get { return EventOf<Button, ButtonClickedEvent>.Get(this); }
			set { EventOf<Button, ButtonClickedEvent>.Set(this, value); }
		}

		// Host API: a user's click. Calls onClick when the button is active, enabled and interactable; returns whether it did.
		public bool Press()
		{
			if (!Clickable()) return false;
			onClick.Invoke();
			return true;
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
			public ToggleEvent() { }
		}

		private bool m_IsOn;

		public ToggleEvent onValueChanged
		{
			get { return EventOf<Toggle, ToggleEvent>.Get(this); }
			set { EventOf<Toggle, ToggleEvent>.Set(this, value); }
		}

		// Setting a new value calls onValueChanged, as Unity does.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
			public SubmitEvent() { }
		}

		public string text = "";

		public SubmitEvent onEndEdit
		{
			get { return EventOf<InputField, SubmitEvent>.Get(this); }
			set { EventOf<InputField, SubmitEvent>.Set(this, value); }
		}
	}

	public class ScrollRect : MonoBehaviour
	{
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}

	public static class LayoutRebuilder
	{
		// Layout is not computed in the stand-in.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}
