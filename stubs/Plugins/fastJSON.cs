// Stand-in for fastJSON (JSON.Instance): hands on to Newtonsoft.Json; registered types go through their own string (de)serializers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace fastJSON
{
	public delegate string Serialize(object data);
	public delegate object Deserialize(string data);

	public class JSON
	{
		public static readonly JSON Instance = new JSON();
		readonly Dictionary<Type, Serialize> writers = new Dictionary<Type, Serialize>();
		readonly Dictionary<Type, Deserialize> readers = new Dictionary<Type, Deserialize>();
		readonly JsonSerializerSettings settings;

		private JSON()
		{
			settings = new JsonSerializerSettings {
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				ContractResolver = new Resolver(),
				Culture = CultureInfo.InvariantCulture
			};
			settings.Converters.Add(new CustomConverter(this));
		}

		public void RegisterCustomType(Type type, Serialize serializer, Deserialize deserializer)
		{
			writers[type] = serializer;
			readers[type] = deserializer;
		}

		/// <summary>
		/// Gives plain Newtonsoft output. fastJSON's default settings (UseExtensions) add "$types"
		/// and "$type" metadata, which this stub never writes. On reading, such keys are dropped as
		/// unknown members because MissingMemberHandling is Ignore.
		/// </summary>
		public string ToJSON(object obj) { return JsonConvert.SerializeObject(obj, settings); }

		public T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

		// Engine types that have no registered converter: public fields only (no `normalized` and the like); engine objects are skipped.
		class Resolver : DefaultContractResolver
		{
			static readonly Assembly engine = typeof(UnityEngine.Object).Assembly;

			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var members = base.GetSerializableMembers(type);
				return type.Assembly == engine ? members.Where(m => m is FieldInfo).ToList() : members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				if (typeof(UnityEngine.Object).IsAssignableFrom(p.PropertyType))
					p.Ignored = true;
				return p;
			}
		}

		class CustomConverter : JsonConverter
		{
			readonly JSON owner;
			public CustomConverter(JSON owner) { this.owner = owner; }

			public override bool CanConvert(Type t) { return owner.writers.ContainsKey(t); }

			public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
			{
				w.WriteValue(owner.writers[value.GetType()](value));
			}

			public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
			{
				if (r.TokenType == JsonToken.Null)
					return existing;
				return owner.readers[t](Convert.ToString(r.Value, CultureInfo.InvariantCulture));
			}
		}
	}
}
