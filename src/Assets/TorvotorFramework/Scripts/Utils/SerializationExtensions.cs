using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace Torvotor.Utils
{
	/// <summary>
	/// Saves a [Serializable] object, every field of it, as a string in PlayerPrefs, and loads it back.
	/// </summary>
	public static class SerializationExtensions
	{
		private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static void SaveToPlayerPrefs(this object obj, string key)
		{
			Dictionary<string, JsonElement> data = new Dictionary<string, JsonElement>();
			foreach (FieldInfo field in obj.GetType().GetFields(FIELDS))
			{
				if (!field.IsNotSerialized)
				{
					data[field.Name] = JsonSerializer.SerializeToElement(field.GetValue(obj), field.FieldType, options);
				}
			}
			PlayerPrefs.SetString(key, JsonSerializer.Serialize(data));
			PlayerPrefs.Save();
		}

		/// <summary>The object saved under the key, or null when there is none.</summary>
		public static T LoadFromPlayerPrefs<T>(string key) where T : class
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return null;
			}
			Dictionary<string, JsonElement> data = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(PlayerPrefs.GetString(key));
			T obj = (T)Activator.CreateInstance(typeof(T), true);
			foreach (FieldInfo field in typeof(T).GetFields(FIELDS))
			{
				JsonElement value;
				if (!field.IsNotSerialized && data.TryGetValue(field.Name, out value))
				{
					field.SetValue(obj, value.Deserialize(field.FieldType, options));
				}
			}
			return obj;
		}
	}
}
