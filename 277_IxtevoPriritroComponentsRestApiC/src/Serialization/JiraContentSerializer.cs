/*
 * Converts request and response bodies to and from JSON with Newtonsoft.Json. Each serializer
 * instance has one settings object, which skips null values and uses a custom contract resolver.
 * Every hook in that resolver passes its call straight to DefaultContractResolver, so contracts
 * match the library defaults. A separate converter maps a list of strings to a single
 * comma-separated JSON string and back. It is not registered in these settings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Serialization
{
	internal class JiraContentSerializer
	{
		internal string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, _settings);
		}

		internal T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, _settings);
		}
	

		/// <summary>
		/// NullValueHandling.Ignore leaves null properties out when writing, so unset optional
		/// request fields are not sent. On reading, null JSON values are skipped instead of
		/// assigned.
		/// </summary>
		private readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new JiraContractResolver(), NullValueHandling = NullValueHandling.Ignore };
	}

	/// <summary>
	/// Each override returns the base result unchanged, so property names stay as declared or as
	/// set by JsonProperty attributes.
	/// </summary>
	internal class JiraContractResolver : DefaultContractResolver
	{
		protected override JsonArrayContract CreateArrayContract(Type objectType)
		{
			return base.CreateArrayContract(objectType);
		}

		protected override IList<JsonProperty> CreateConstructorParameters(ConstructorInfo constructor, JsonPropertyCollection memberProperties)
		{
			return base.CreateConstructorParameters(constructor, memberProperties);
		}

		protected override JsonContract CreateContract(Type objectType)
		{
			return base.CreateContract(objectType);
		}

		protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
		{
			return base.CreateDictionaryContract(objectType);
		}

		protected override JsonDynamicContract CreateDynamicContract(Type objectType)
		{
			return base.CreateDynamicContract(objectType);
		}

		protected override JsonISerializableContract CreateISerializableContract(Type objectType)
		{
			return base.CreateISerializableContract(objectType);
		}

		protected override JsonLinqContract CreateLinqContract(Type objectType)
		{
			return base.CreateLinqContract(objectType);
		}

		protected override IValueProvider CreateMemberValueProvider(MemberInfo member)
		{
			return base.CreateMemberValueProvider(member);
		}

		protected override JsonObjectContract CreateObjectContract(Type objectType)
		{
			return base.CreateObjectContract(objectType);
		}

		protected override JsonPrimitiveContract CreatePrimitiveContract(Type objectType)
		{
			return base.CreatePrimitiveContract(objectType);
		}

		protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
		{
			return base.CreateProperties(type, memberSerialization);
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			return base.CreateProperty(member, memberSerialization);
		}

		protected override JsonProperty CreatePropertyFromConstructorParameter(JsonProperty matchingMemberProperty, ParameterInfo parameterInfo)
		{
			return base.CreatePropertyFromConstructorParameter(matchingMemberProperty, parameterInfo);
		}

		protected override JsonStringContract CreateStringContract(Type objectType)
		{
			return base.CreateStringContract(objectType);
		}

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			return base.GetSerializableMembers(objectType);
		}

		public override JsonContract ResolveContract(Type type)
		{
			return base.ResolveContract(type);
		}

		protected override JsonConverter ResolveContractConverter(Type objectType)
		{
			return base.ResolveContractConverter(objectType);
		}

		protected override string ResolvePropertyName(string propertyName)
		{
			return base.ResolvePropertyName(propertyName);
		}
	}

	public class JiraExpandConverter : JsonConverter
	{
		/// <summary>
		/// Matches IEnumerable&lt;string&gt; and types that implement it, such as string arrays and
		/// List&lt;string&gt;; a plain string does not match.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return typeof(IEnumerable<string>).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Reads one JSON string: a,b becomes the array [a, b]. A blank value or a non-string
			// token gives null, and the result is always a string array.
			var stringValue = reader.Value as string;
			return !string.IsNullOrWhiteSpace(stringValue) ? stringValue.Split(',') : null;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var items = value as IEnumerable<string>;
			// The list [a, b] is written as "a,b", and null or a value that is not a string list
			// writes JSON null. An empty list writes "", which ReadJson turns back into null.
			writer.WriteValue(items != null ? string.Join(",", items) : null);
		}
	}
}
