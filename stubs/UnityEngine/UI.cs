// Stand-in for the Unity engine: UI, events, the event system, purchasing products and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T value);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void RemoveListener(UnityAction a) { listeners.Remove(a); }
		public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
	}

	[Serializable]
	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> a) { listeners.Add(a); }
		public void RemoveListener(UnityAction<T> a) { listeners.Remove(a); }
		public void Invoke(T value) { foreach (UnityAction<T> a in listeners.ToList()) a(value); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
	}

	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float a) { alpha = a; }
	}

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		/// <summary>The fade is not drawn: its target alpha is set on the canvas renderer at once.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			GetComponent<CanvasRenderer>()?.SetAlpha(alpha);
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic { }

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();

		/// <summary>What the event system does when the button is clicked.</summary>
		public void Press()
		{
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public decimal localizedPrice;
		public string isoCurrencyCode;
		public string localizedPriceString;
	}

	public class Product
	{
		public string id;
		public ProductMetadata metadata;
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	/// <summary>Marks a replacement of an Android Java class; its static methods answer the calls by name.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AndroidJavaPluginAttribute : Attribute
	{
		public readonly string JavaClass;
		public AndroidJavaPluginAttribute(string javaClass) { JavaClass = javaClass; }
	}

	/// <summary>Calls into the device's Java side reach the replacement class of that Java class name.</summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void CallStatic(string method, params object[] args)
		{
			Type plugin = typeof(AndroidJavaObject).Assembly.GetTypes()
				.FirstOrDefault(t => t.GetCustomAttributes(typeof(AndroidJavaPluginAttribute), false).Cast<AndroidJavaPluginAttribute>().Any(a => a.JavaClass == className));
			System.Reflection.MethodInfo m = plugin?.GetMethods().FirstOrDefault(x => x.IsStatic && x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) Debug.LogWarning("AndroidJavaObject: no Java method " + className + "." + method);
			else m.Invoke(null, args);
		}

		/// <summary>A Java object field (such as the current activity) is handed out as an object named after it.</summary>
		public T GetStatic<T>(string field) where T : AndroidJavaObject { return (T)new AndroidJavaObject(className + "." + field); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
