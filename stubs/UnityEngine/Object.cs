// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject): Unity's null, the active hierarchy, the lifecycle calls made by
// reflection, Instantiate with the serialized-field copy and the deferred Destroy. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.owner, null) ? c.owner.name : objectName; }
			set { if (this is Component c && !ReferenceEquals(c.owner, null)) c.owner.name = value; else objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject go)
				return Cloner.Clone(go, out _) as T;
			if (original is Component component)
			{
				Cloner.Clone(component.gameObject, out var map);
				return map[component] as T;
			}
			var copy = (T)Activator.CreateInstance(original.GetType(), true);
			Cloner.CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (obj != null)
				Engine.ScheduleDestroy(obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Engine.Objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				var found = go.GetComponent<T>();
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// Only runs the constructor, while Unity's CreateInstance also calls the new object's
			// Awake and OnEnable.
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool wasActive;

		public GameObject(string name)
		{
			this.name = name;
			AddRaw(typeof(Transform));
			Engine.Objects.Add(this);
			wasActive = true;
		}

		public Transform transform { get; internal set; }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		internal bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component
		{
			var component = AddRaw(typeof(T));
			if (activeInHierarchy && component is Behaviour behaviour)
				Engine.Activate(behaviour);
			return (T)component;
		}

		internal Component AddRaw(Type type)
		{
			if (type == typeof(Transform) && transform != null)
				return transform;
			foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponentRaw(required.type) == null)
					AddRaw(required.type);
			bool rect = type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI" || type == typeof(Canvas) || type == typeof(CanvasGroup);
			if (rect && !(transform is RectTransform))
			{
				var old = transform;
				var replacement = new RectTransform();
				replacement.owner = this;
				if (old != null)
				{
					old.HandOver(replacement);
					components[components.IndexOf(old)] = replacement;
				}
				else
					components.Add(replacement);
				transform = replacement;
				if (type == typeof(RectTransform))
					return replacement;
			}
			if (type == typeof(RectTransform))
				return transform;
			var component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			if (component is Transform t)
				transform = t;
			return component;
		}

		internal Component GetComponentRaw(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (!c.destroyed && c is T found)
					return found;
			return default(T);
		}

		/// <summary>
		/// Searches every parent whether or not its object is active; Unity's GetComponentInParent
		/// by default returns only components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parentTransform)
			{
				var found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		internal bool awoken;
		internal bool started;
		internal bool onEnableCalled;

		internal void SetEnabledRaw(bool value) { isEnabled = value; }

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy)
				{
					if (value)
						Engine.Enable(this);
					else
						Engine.Disable(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	/// <summary>
	/// Copies a hierarchy as Instantiate does: new components through their constructors, then the
	/// serialized fields, with references inside the hierarchy pointed at their copies.
	/// </summary>
	internal static class Cloner
	{
		internal static GameObject Clone(GameObject original, out Dictionary<object, object> map)
		{
			map = new Dictionary<object, object>();
			var copy = CopyTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component source && !(source is Transform))
					CopyFields(source, pair.Value, map);
			Engine.RefreshActive(copy);
			return copy;
		}

		private static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
		{
			var copy = new GameObject(original.name);
			copy.active = original.active;
			copy.wasActive = false;
			map[original] = copy;
			foreach (var component in original.components.Where(c => !c.destroyed))
			{
				var made = copy.AddRaw(component.GetType());
				map[component] = made;
				if (component is Transform t)
					t.CopyTo((Transform)made);
				if (component is Behaviour b)
					((Behaviour)made).SetEnabledRaw(b.enabled);
			}
			foreach (var child in original.transform.children.ToArray())
			{
				if (child.gameObject.destroyed)
					continue;
				var childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.Attach(copy.transform);
			}
			return copy;
		}

		internal static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (var type = source.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(field))
						continue;
					field.SetValue(target, CopyValue(field.GetValue(source), map));
				}
			}
		}

		private static bool IsSerialized(FieldInfo field)
		{
			if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
				return false;
			if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
				return false;
			return IsSerializable(field.FieldType);
		}

		private static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(type.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract)
				return false;
			return type.Namespace == "UnityEngine" && type.IsValueType || type.IsSerializable;
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			if (value is Object obj)
				return map.TryGetValue(obj, out var mapped) ? mapped : obj;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
				return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			var made = Activator.CreateInstance(type, true);
			CopyFields(value, made, map);
			return made;
		}
	}
}
