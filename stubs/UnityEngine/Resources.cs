// Stand-in for the Unity engine, the host of these scripts: assets read from a Resources folder
// beside the program, each a JSON file of its serialized fields, read by Unity's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// Reads Resources/{path}.json: its text for a TextAsset, else the asset's fields; null when
		/// there is no such file.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
			{
				return null;
			}
			string text = File.ReadAllText(file);
			return typeof(T) == typeof(TextAsset) ? (T)(Object)new TextAsset(text) : JsonUtility.FromJson<T>(text);
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnitySerializationRules() };

		public static T FromJson<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		/// <summary>
		/// Public and [SerializeField] fields, also those of base classes, never properties; only
		/// arrays and List&lt;T&gt; are lists; OnAfterDeserialize follows the reading of each object.
		/// </summary>
		class UnitySerializationRules : DefaultContractResolver
		{
			protected override JsonContract CreateContract(Type type)
			{
				bool list = type == typeof(string) || type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
				return !list && typeof(IEnumerable).IsAssignableFrom(type) ? CreateObjectContract(type) : base.CreateContract(type);
			}

			protected override JsonObjectContract CreateObjectContract(Type type)
			{
				JsonObjectContract contract = base.CreateObjectContract(type);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
				{
					contract.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return contract;
			}

			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				List<MemberInfo> fields = new List<MemberInfo>();
				for (Type t = type; t != null; t = t.BaseType)
				{
					fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))));
				}
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Writable = true;
				return property;
			}
		}
	}
}
