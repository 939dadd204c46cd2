/*
 * All non-null operands must verify, left first. With no operands the result is true.
 */
using UnityEngine;

namespace EventTriggerSystem
{
	public class Operation_AND : Operation
	{
		public Operation_AND() : base()
		{
		}

		public override bool Verify()
		{
			if(lItem != null && !lItem.Verify())
				return false;

			if(rItem != null && !rItem.Verify())
				return false;

			return true;
		}
	}
}
