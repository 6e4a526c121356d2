// Stand-in for Unity's Resources: ScriptableObject assets are Resources/<name>.json beside the assembly; prefabs are the host's, registered by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<string, Action>> bindings = new List<KeyValuePair<string, Action>>();

		// Host-facing: a prefab (taken out of the scene and deactivated) or any asset, by name.
		public static void Register(string name, Object asset)
		{
			GameObject go = asset is Component c ? c.gameObject : asset as GameObject;
			if (go != null) {
				go.SetActive(false);
				go.transform.Detach();
				go.inScene = false;
			}
			registered[name] = asset;
			foreach (KeyValuePair<string, Action> binding in bindings.Where(b => b.Key == name)) binding.Value();
		}

		public static Object Find(string name)
		{
			return registered.TryGetValue(name, out Object asset) ? asset : null;
		}

		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out Object loaded)) return loaded;
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			// With no JSON file the name falls back to a registered object, then to null, whereas
			// Unity loads only assets under Resources folders.
			if (!File.Exists(file)) return Find(path);
			using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file))) {
				string className = json.RootElement.GetProperty("class").GetString();
				Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
				ScriptableObject asset = ScriptableObject.CreateInstance(type);
				asset.name = path;
				Populate(asset, json.RootElement);
				assets[path] = asset;
				return asset;
			}
		}

		static void Populate(object target, JsonElement json)
		{
			foreach (FieldInfo field in Serializer.SerializedFields(target.GetType())) {
				if (json.TryGetProperty(field.Name, out JsonElement value))
					field.SetValue(target, Read(value, field.FieldType, v => field.SetValue(target, v)));
			}
		}

		static object Read(JsonElement json, Type type, Action<object> set)
		{
			if (json.ValueKind == JsonValueKind.Null) return null;
			if (typeof(Object).IsAssignableFrom(type)) {
				string name = json.GetString();
				Action bind = () => set(Resolve(name, type));
				// The reference is kept by name, so a later Register of that name writes the new
				// object into this same field or array slot; Unity does not rebind loaded assets
				// like this.
				bindings.Add(new KeyValuePair<string, Action>(name, bind));
				return Resolve(name, type);
			}
			if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
			if (type == typeof(string)) return json.GetString();
			if (type == typeof(bool)) return json.GetBoolean();
			if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
			if (type.IsArray) {
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, json.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in json.EnumerateArray()) {
					int index = i++;
					array.SetValue(Read(item, element, v => array.SetValue(v, index)), index);
				}
				return array;
			}
			object instance = Activator.CreateInstance(type, true);
			Populate(instance, json);
			return instance;
		}

		static Object Resolve(string name, Type type)
		{
			Object asset = Find(name);
			GameObject go = asset is Component c ? c.gameObject : asset as GameObject;
			if (go == null) return type.IsInstanceOfType(asset) ? asset : null;
			return type == typeof(GameObject) ? go : go.GetComponent(type) as Object;
		}

		// Loop.Reset: the host registers its prefabs again; loaded assets stay and are bound to the new ones.
		internal static void Clear()
		{
			registered.Clear();
		}
	}
}
