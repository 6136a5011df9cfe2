// Stand-in for LitJson (JsonReader, JsonToken, JsonMapper): the pull reader and the mapper that the backend code
// uses, handing the parsing and writing on to Newtonsoft.Json. Numbers that fit an int are Int, others Long/Double.
using System.IO;
using Newtonsoft.Json;

namespace LitJson
{
	public enum JsonToken { None, ObjectStart, PropertyName, ObjectEnd, ArrayStart, ArrayEnd, Int, Long, Double, String, Boolean, Null }

	public class JsonReader
	{
		readonly JsonTextReader reader;

		public JsonToken Token { get; private set; }
		public object Value { get; private set; }

		public JsonReader(string json)
		{
			reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
		}

		public bool Read()
		{
			while (reader.Read())
			{
				Value = reader.Value;
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.StartObject: Token = JsonToken.ObjectStart; return true;
					case Newtonsoft.Json.JsonToken.EndObject: Token = JsonToken.ObjectEnd; return true;
					case Newtonsoft.Json.JsonToken.StartArray: Token = JsonToken.ArrayStart; return true;
					case Newtonsoft.Json.JsonToken.EndArray: Token = JsonToken.ArrayEnd; return true;
					case Newtonsoft.Json.JsonToken.PropertyName: Token = JsonToken.PropertyName; return true;
					case Newtonsoft.Json.JsonToken.String: Token = JsonToken.String; return true;
					case Newtonsoft.Json.JsonToken.Boolean: Token = JsonToken.Boolean; return true;
					case Newtonsoft.Json.JsonToken.Float: Token = JsonToken.Double; return true;
					case Newtonsoft.Json.JsonToken.Null: Token = JsonToken.Null; return true;
					case Newtonsoft.Json.JsonToken.Integer:
						long l = System.Convert.ToInt64(reader.Value);
						bool small = l >= int.MinValue && l <= int.MaxValue;
						Token = small ? JsonToken.Int : JsonToken.Long;
						Value = small ? (object)(int)l : l;
						return true;
				}
			}
			Token = JsonToken.None;
			Value = null;
			return false;
		}
	}

	public static class JsonMapper
	{
		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
		public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
