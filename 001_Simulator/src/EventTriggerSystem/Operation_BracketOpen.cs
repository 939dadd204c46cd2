/*
 * Opening grouping marker; verifying always returns true regardless of operands.
 */
using UnityEngine;


namespace EventTriggerSystem
{
	public class Operation_BracketOpen : Operation
	{
		public Operation_BracketOpen() : base()
		{
		}

		public override bool Verify()
		{
			return true;
		}
	}
}
