// Stand-in for fastJSON's Reflection class: only the getter and setter delegates that the files'
// fastJSON/components.cs names.
namespace fastJSON
{
	public sealed class Reflection
	{
		public delegate object GenericSetter(object target, object value);
		public delegate object GenericGetter(object obj);
	}
}
