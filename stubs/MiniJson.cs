// Stand-in for EveryplayMiniJSON: Serialize and Deserialize handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EveryplayMiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);

		/// <summary>Objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as long or double; null when not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
				return Plain(JToken.ReadFrom(reader));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Plain(JToken token)
		{
			switch (token)
			{
				case JObject o:
					return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
				case JArray a:
					return a.Select(Plain).ToList();
				case JValue v when v.Type == JTokenType.Integer:
					return v.Value is long ? v.Value : (object)(double)v;
				case JValue v:
					return v.Value;
				default:
					return null;
			}
		}
	}
}
