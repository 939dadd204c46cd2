/*
 * True when any non-null operand verifies, left first. With no operands the result is false.
 */
using UnityEngine;

namespace EventTriggerSystem
{
	public class Operation_OR : Operation
	{
		public Operation_OR() : base()
		{
		}

		public override bool Verify()
		{
			if(lItem != null && lItem.Verify())
				return true;
 
			if(rItem != null && rItem.Verify())
				return true;

			return false;
		}
	}
}
