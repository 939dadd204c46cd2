/*
 * Grouping marker that always verifies true, so it never blocks evaluation.
 */
using UnityEngine;


namespace EventTriggerSystem
{
	public class Operation_BracketClose : Operation
	{
		public Operation_BracketClose() : base()
		{
		}

		public override bool Verify()
		{
			return true;
		}
	}
}
