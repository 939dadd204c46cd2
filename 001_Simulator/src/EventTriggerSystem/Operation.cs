using UnityEngine;

namespace EventTriggerSystem
{
	/// <summary>
	/// Combines two operand states. Either operand may be null.
	/// </summary>
	public abstract class Operation : State
	{
		private State _lItem;
		private State _rItem;

		protected Operation() : base()
		{
		}

		public State lItem
		{
			get{ return _lItem; } set{ _lItem = value; }
		}

		public State rItem
		{
			get{ return _rItem; } set{ _rItem = value; }
		}

		public void Clear()
		{
			_lItem = null;
			_rItem = null;
		}

		/// <summary>
		/// Operators used as a State must return true from Verify().
		/// </summary>
		public override bool Verify()
		{
			// Operation State Error
			// 연산자로 사용하는 State는 Verify() == true 를 반환해야합니다.
			return true;
		}
	}
}
