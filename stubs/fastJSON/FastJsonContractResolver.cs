// Part of the stand-in for fastJSON: picks the members fastJSON writes (public fields and
// writable properties, less those marked JsonIgnore or XmlIgnore) for Newtonsoft.Json.
using System.Reflection;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace fastJSON
{
	class FastJsonContractResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			PropertyInfo info = member as PropertyInfo;
			if (info != null)
			{
				property.Ignored |= !info.CanWrite;
				property.Writable = info.CanWrite;
			}
			if (member.IsDefined(typeof(JsonIgnoreAttribute), true) || member.IsDefined(typeof(XmlIgnoreAttribute), true))
			{
				property.Ignored = true;
			}
			return property;
		}
	}
}
