// Stand-in for fastJSON's JSON class (fastJSON is not served by any registry; only its
// components.cs is in the files). The work is handed to Newtonsoft.Json, keeping fastJSON's
// defaults: a "$type" where the declared type is not the stored one, public fields and writable
// properties only, members marked JsonIgnore or XmlIgnore left out.
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace fastJSON
{
	public static class JSON
	{
		public static JSONParameters Parameters = new JSONParameters();

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto,
			ContractResolver = new FastJsonContractResolver(),
			// A "$type" is looked up by a binder of this load's own: Newtonsoft's shared one keeps the
			// types it found, those of another load of the game (a test's second client).
			SerializationBinder = new DefaultSerializationBinder(),
		};

		public static string ToNiceJSON(object obj)
		{
			return ToNiceJSON(obj, Parameters);
		}

		public static string ToNiceJSON(object obj, JSONParameters param)
		{
			return JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
		}

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}
	}
}
