// Stand-in for the Unity engine: PlayerPrefs (a JSON file under persistentDataPath) and Resources (JSON assets, host-registered prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath => Path.Combine(Host.PersistentDataPath, "prefs.json");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					prefs = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
						: new Dictionary<string, object>();
				}
				return prefs;
			}
		}

		internal static void Reload() { prefs = null; }

		/// <summary>
		/// Each setter rewrites the whole file at once, where Unity writes only on Save or on quit.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, (long)value); }
		public static void SetFloat(string key, float value) { Set(key, (double)value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void Save()
		{
			Directory.CreateDirectory(Host.PersistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
		}
	}

	public sealed class Resources
	{
		class FieldsOnly : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				var list = new List<JsonProperty>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || list.Any(p => p.PropertyName == f.Name)) continue;
						JsonProperty p = CreateProperty(f, memberSerialization);
						p.Readable = p.Writable = true;
						list.Add(p);
					}
				return list;
			}
		}

		class ObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
			public override bool CanWrite => false;
			public override void WriteJson(JsonWriter w, object v, JsonSerializer s) { throw new NotSupportedException(); }
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
			{
				if (reader.TokenType == JsonToken.Null) return null;
				if (reader.TokenType == JsonToken.String)
				{
					string str = (string)reader.Value;
					// An AudioClip given by name becomes a new one-second clip of that name with
					// no sample data, not a loaded asset as in Unity.
					if (t == typeof(AudioClip)) return AudioClip.Make(str, 1);
					return typeof(ScriptableObject).IsAssignableFrom(t) ? Load(str, t) : null;
				}
				if (typeof(ScriptableObject).IsAssignableFrom(t) && reader.TokenType == JsonToken.StartObject)
				{
					ScriptableObject so = ScriptableObject.CreateInstance(t);
					s.Populate(reader, so);
					(so as ISerializationCallbackReceiver)?.OnAfterDeserialize();
					return so;
				}
				reader.Skip();
				return null;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new ObjectConverter() },
		};

		internal static Object Load(string path, Type type)
		{
			string file = Path.Combine(Host.ResourcesPath, path + ".json");
			if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			ScriptableObject so = ScriptableObject.CreateInstance(type);
			so.name = Path.GetFileName(path);
			JsonConvert.PopulateObject(File.ReadAllText(file), so, settings);
			(so as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return so;
		}

		/// <summary>
		/// Only ScriptableObject types load through this; for any other T, a GameObject prefab
		/// included, it gives null, where Unity loads any asset type.
		/// </summary>
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path) => Host.Prefab(path) ?? Load(path, typeof(ScriptableObject));

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}
