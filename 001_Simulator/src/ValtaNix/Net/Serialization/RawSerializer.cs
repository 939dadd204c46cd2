/*
 * Serialization works by reflection. GetFields gives the field order, WriteObject and ReadFields
 * walk it, and single values go to WriteValue and ReadValue, which recurse into nested classes and
 * structs. Byte order is applied to each number by reversing BitConverter's bytes when the wanted
 * order differs from the machine's. A RawSerializer holds only the root type and the byte order,
 * so one instance can be reused for many packets of that type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace ValtaNix.Net.Serialization
{
	/// <summary>
	/// Writes and reads a packet as raw bytes: its public fields in declaration order (base class
	/// first), numbers little-endian unless bigEndian, bool and byte as one byte, char as two,
	/// enums as their underlying type. A string takes exactly [Length(n)] bytes of UTF-8, cut to
	/// n - 1 and zero padded; an array takes [Length(n)] elements, or as many as the field's own
	/// array holds. Other classes and structs are written field by field in place.
	/// </summary>
	public class RawSerializer
	{
		private Type _type;
		private bool _bigEndian;

		public RawSerializer(Type type, bool bigEndian)
		{
			_type = type;
			_bigEndian = bigEndian;
		}

		public void Serialize(object obj, Stream stream, out int size)
		{
			// size counts only the bytes this call wrote, taken as the difference in stream
			// Position, so the stream must support Position.
			long start = stream.Position;
			WriteObject(_type, obj, stream);
			size = (int)(stream.Position - start);
		}

		/// <summary>
		/// Fills obj, a class instance or a boxed struct, from the stream.
		/// </summary>
		public void Deserialize(object obj, Stream stream)
		{
			ReadFields(_type, obj, stream);
		}

		public void Deserialize<T>(ref T obj, Stream stream)
		{
			// A struct passed by value could not be filled in place, so it is boxed, filled
			// through the box, and unboxed back into obj.
			object boxed = obj;
			ReadFields(_type, boxed, stream);
			obj = (T)boxed;
		}

		private static FieldInfo[] GetFields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			// The recursion puts base class fields first and stops at object or ValueType, which
			// give no packet fields.
			if (type.BaseType != null && type.BaseType != typeof(object) && type.BaseType != typeof(ValueType))
			{
				fields.AddRange(GetFields(type.BaseType));
			}
			FieldInfo[] own = type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// Reflection does not guarantee declaration order, so fields are sorted by metadata
			// token, which follows declaration order within a type.
			Array.Sort(own, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
			fields.AddRange(own);
			return fields.ToArray();
		}

		private static int GetLength(FieldInfo field)
		{
			LengthAttribute length = (LengthAttribute)Attribute.GetCustomAttribute(field, typeof(LengthAttribute));
			// -1 means the field has no [Length] attribute.
			return (length == null) ? -1 : length.Length;
		}

		private void WriteObject(Type type, object obj, Stream stream)
		{
			if (obj == null)
			{
				// A null nested object is written as a default instance so the byte layout stays
				// fixed; this needs a parameterless constructor.
				obj = Activator.CreateInstance(type);
			}
			foreach (FieldInfo field in GetFields(type))
			{
				object value = field.GetValue(obj);
				int length = GetLength(field);
				if (field.FieldType == typeof(string))
				{
					// A null string is written as empty. With [Length(8)], "abc" becomes 61 62 63
					// followed by five zero bytes, and a 10-byte text keeps its first 7 bytes plus
					// one zero.
					byte[] text = Encoding.UTF8.GetBytes((string)value ?? string.Empty);
					byte[] fixedText = new byte[length];
					Array.Copy(text, fixedText, Math.Min(text.Length, length - 1));
					stream.Write(fixedText, 0, length);
				}
				else if (field.FieldType.IsArray)
				{
					Array array = (Array)value;
					Type elementType = field.FieldType.GetElementType();
					// With [Length(4)] and a 2-element array, the last two elements are written as
					// defaults, and elements past the length are not written. Without the
					// attribute, the array's own length is used and a null array writes nothing.
					int count = (length >= 0) ? length : ((array == null) ? 0 : array.Length);
					for (int i = 0; i < count; i++)
					{
						object element = (array != null && i < array.Length) ? array.GetValue(i) : null;
						WriteValue(elementType, element, stream);
					}
				}
				else
				{
					WriteValue(field.FieldType, value, stream);
				}
			}
		}

		private void WriteValue(Type type, object value, Stream stream)
		{
			if (type.IsEnum)
			{
				type = Enum.GetUnderlyingType(type);
				// Enums go out as their underlying integer, and a null enum value as zero.
				value = (value == null) ? Activator.CreateInstance(type) : Convert.ChangeType(value, type);
			}
			// Any non-primitive type, class or struct, is written field by field in place, with no
			// length or type prefix.
			if (!type.IsPrimitive)
			{
				WriteObject(type, value, stream);
				return;
			}
			if (value == null)
			{
				value = Activator.CreateInstance(type);
			}
			byte[] bytes;
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Boolean: bytes = new byte[] { (byte)((bool)value ? 1 : 0) }; break;
			case TypeCode.Byte: bytes = new byte[] { (byte)value }; break;
			case TypeCode.SByte: bytes = new byte[] { (byte)(sbyte)value }; break;
			case TypeCode.Char: bytes = BitConverter.GetBytes((char)value); break;
			case TypeCode.Int16: bytes = BitConverter.GetBytes((short)value); break;
			case TypeCode.UInt16: bytes = BitConverter.GetBytes((ushort)value); break;
			case TypeCode.Int32: bytes = BitConverter.GetBytes((int)value); break;
			case TypeCode.UInt32: bytes = BitConverter.GetBytes((uint)value); break;
			case TypeCode.Int64: bytes = BitConverter.GetBytes((long)value); break;
			case TypeCode.UInt64: bytes = BitConverter.GetBytes((ulong)value); break;
			case TypeCode.Single: bytes = BitConverter.GetBytes((float)value); break;
			default: bytes = BitConverter.GetBytes((double)value); break;
			}
			// Bytes are reversed when the wanted order differs from the machine's. For example,
			// int 1 with bigEndian on a little-endian machine goes out as 00 00 00 01.
			if (_bigEndian == BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			stream.Write(bytes, 0, bytes.Length);
		}

		private void ReadFields(Type type, object obj, Stream stream)
		{
			foreach (FieldInfo field in GetFields(type))
			{
				int length = GetLength(field);
				if (field.FieldType == typeof(string))
				{
					byte[] fixedText = ReadBytes(stream, length);
					// The text ends at the first zero byte, or takes all length bytes when none is
					// zero.
					int end = Array.IndexOf(fixedText, (byte)0);
					field.SetValue(obj, Encoding.UTF8.GetString(fixedText, 0, (end < 0) ? length : end));
				}
				else if (field.FieldType.IsArray)
				{
					Array array = (Array)field.GetValue(obj);
					Type elementType = field.FieldType.GetElementType();
					int count = (length >= 0) ? length : ((array == null) ? 0 : array.Length);
					// An existing array of the right size is reused, so ReadValue fills its nested
					// objects in place; otherwise a new array is made. Without [Length], the count
					// comes from the array the field already holds, so a null field reads nothing.
					if (array == null || array.Length != count)
					{
						array = Array.CreateInstance(elementType, count);
					}
					for (int i = 0; i < count; i++)
					{
						array.SetValue(ReadValue(elementType, array.GetValue(i), stream), i);
					}
					field.SetValue(obj, array);
				}
				else
				{
					// The current value is passed in so a nested class is filled in place; a
					// struct comes back as a filled boxed copy and is stored back into the field.
					field.SetValue(obj, ReadValue(field.FieldType, field.GetValue(obj), stream));
				}
			}
		}

		private object ReadValue(Type type, object current, Stream stream)
		{
			if (type.IsEnum)
			{
				// Reads the underlying integer and turns it into the enum, whether or not that
				// number names a member.
				return Enum.ToObject(type, ReadValue(Enum.GetUnderlyingType(type), null, stream));
			}
			if (!type.IsPrimitive)
			{
				object obj = current ?? Activator.CreateInstance(type);
				ReadFields(type, obj, stream);
				return obj;
			}
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Boolean: return ReadBytes(stream, 1)[0] != 0;
			case TypeCode.Byte: return ReadBytes(stream, 1)[0];
			case TypeCode.SByte: return (sbyte)ReadBytes(stream, 1)[0];
			case TypeCode.Char: return BitConverter.ToChar(ReadNumber(stream, 2), 0);
			case TypeCode.Int16: return BitConverter.ToInt16(ReadNumber(stream, 2), 0);
			case TypeCode.UInt16: return BitConverter.ToUInt16(ReadNumber(stream, 2), 0);
			case TypeCode.Int32: return BitConverter.ToInt32(ReadNumber(stream, 4), 0);
			case TypeCode.UInt32: return BitConverter.ToUInt32(ReadNumber(stream, 4), 0);
			case TypeCode.Int64: return BitConverter.ToInt64(ReadNumber(stream, 8), 0);
			case TypeCode.UInt64: return BitConverter.ToUInt64(ReadNumber(stream, 8), 0);
			case TypeCode.Single: return BitConverter.ToSingle(ReadNumber(stream, 4), 0);
			default: return BitConverter.ToDouble(ReadNumber(stream, 8), 0);
			}
		}

		private byte[] ReadNumber(Stream stream, int size)
		{
			byte[] bytes = ReadBytes(stream, size);
			if (_bigEndian == BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			return bytes;
		}

		/// <summary>
		/// Stream.Read may return fewer bytes than asked for, so it loops. A read of 0 before size
		/// is reached means the data is cut short, and EndOfStreamException is thrown.
		/// </summary>
		private static byte[] ReadBytes(Stream stream, int size)
		{
			byte[] bytes = new byte[size];
			int read = 0;
			while (read < size)
			{
				int n = stream.Read(bytes, read, size - read);
				if (n <= 0)
				{
					throw new EndOfStreamException();
				}
				read += n;
			}
			return bytes;
		}
	}
}
