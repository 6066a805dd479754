// Stand-in for Unity 5's UnityEngine.UI and UnityEngine.Events (not Unity): the host presses buttons,
// types and slides; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Persistent listeners are the ones a scene wires; RemoveAllListeners leaves them, as Unity's does.
	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Clone();
		protected static void Call(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();
		public void AddListener(UnityAction a) => runtime.Add(a);
		public void RemoveAllListeners() => runtime.Clear();
		public void AddPersistentListener(UnityAction a) => persistent.Add(a);
		public void Invoke() { foreach (UnityAction a in persistent.ToArray()) Call(() => a()); foreach (UnityAction a in runtime.ToArray()) Call(() => a()); }
		internal override UnityEventBase Clone() => new UnityEvent { persistent = new List<UnityAction>(persistent) };
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();
		public void AddPersistentListener(UnityAction<T0> a) => persistent.Add(a);
		public void Invoke(T0 arg) { foreach (var a in persistent.ToArray()) Call(() => a(arg)); }
		internal override UnityEventBase Clone() => new UnityEvent<T0> { persistent = new List<UnityAction<T0>>(persistent) };
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}
	public class Image : Graphic { }
	public class Text : Graphic { public string text = ""; }

	public class Selectable : MonoBehaviour
	{
		public bool pressed;
		public Image image => GetComponent<Image>();
		public bool IsPressed() => pressed && isActiveAndEnabled;
	}

	public class Button : Selectable { public UnityEvent onClick = new UnityEvent(); }
	public class InputField : Selectable { public string text = ""; }

	public class Slider : Selectable
	{
		public float minValue, maxValue = 1;
		float _value;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float value
		{
			get => _value;
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == _value) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
