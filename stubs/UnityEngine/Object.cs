// Stand-in for the Unity engine: Object (names, destruction, instantiation), ScriptableObject, small enums and attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed, destroyPending;
		string objName;

		public string name
		{
			get { return this is Component c ? c.gameObject?.name : objName; }
			set { if (this is Component c) c.gameObject.name = value; else objName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			if (t > 0f) { Host.timedDestroys.Add((obj, Time.time + t)); return; }
			if (obj.destroyPending) return;
			obj.destroyPending = true;
			Host.pendingDestroys.Add(obj);
		}

		/// <summary>
		/// Ignores allowDestroyingAssets and destroys at once, whereas Unity refuses to destroy an
		/// asset unless that flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Host.DestroyNow(obj); }

		/// <summary>
		/// Marks the root of the object's hierarchy, whereas Unity applies DontDestroyOnLoad only
		/// to root GameObjects and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject g) return Host.CloneObject(g);
			if (original is Component c)
			{
				var copy = Host.CloneObject(c.gameObject);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			var o = (Object)original.MemberwiseClone();
			o.destroyed = o.destroyPending = false;
			o.name = original.name + "(Clone)";
			return o;
		}
	}

	public class ScriptableObject : Object
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static ScriptableObject CreateInstance(string className)
		{
			if (!types.TryGetValue(className, out Type t))
			{
				t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
					.FirstOrDefault(x => (x.FullName == className || x.Name == className) && typeof(ScriptableObject).IsAssignableFrom(x) && !x.IsAbstract);
				types[className] = t;
			}
			if (t == null) { Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name."); return null; }
			return CreateInstance(t);
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Host.Call(so, "Awake");
			Host.Call(so, "OnEnable");
			return so;
		}
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute { }

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
}
