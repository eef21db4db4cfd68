// Stand-in for the Jayrock JSON library (not served here): the members that SolraLio calls,
// handing the reading and writing of JSON on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Jayrock.Json
{
	// A JSON object; ToString writes it back as JSON text.
	public class JsonObject : Hashtable
	{
		public override string ToString() {
			return Newtonsoft.Json.JsonConvert.SerializeObject(this);
		}
	}

	// A JSON array; ToString writes it back as JSON text.
	public class JsonArray : ArrayList
	{
		public override string ToString() {
			return Newtonsoft.Json.JsonConvert.SerializeObject(this);
		}
	}
}

namespace Jayrock.Json.Conversion
{
	public static class JsonConvert
	{
		private static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings {
			ContractResolver = new PrivateSetterResolver()
		};

		public static object Import(string text) {
			return ToValue(JToken.Parse(text));
		}

		public static object Import(Type type, string text) {
			return Newtonsoft.Json.JsonConvert.DeserializeObject(text, type, settings);
		}

		private static object ToValue(JToken token) {
			if (token is JObject jsonObject) {
				JsonObject result = new JsonObject();
				foreach (JProperty property in jsonObject.Properties())
					result[property.Name] = ToValue(property.Value);
				return result;
			}
			if (token is JArray jsonArray) {
				JsonArray result = new JsonArray();
				foreach (JToken item in jsonArray)
					result.Add(ToValue(item));
				return result;
			}
			return ((JValue) token).Value;
		}

		// Fills properties that have only a private setter too.
		private class PrivateSetterResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization) {
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				if (member is PropertyInfo info && info.GetSetMethod(true) != null)
					property.Writable = true;
				return property;
			}
		}
	}
}
