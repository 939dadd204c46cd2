// Stand-in for fastJSON's JsonIgnoreAttribute: a member marked with it is not written to JSON.
using System;

namespace fastJSON
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class JsonIgnoreAttribute : Attribute
	{
	}
}
