/*
 * Declares a message header holding one 16-bit type field.
 */
using UnityEngine;

namespace PROTOCOL
{
	public class MESSAGE_HEADER
	{
		public short i16Type;
	}
}
