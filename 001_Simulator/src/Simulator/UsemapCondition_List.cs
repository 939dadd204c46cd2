/*
 * Declares a custom map condition that compares a player's variable value, as a serializable class
 * nested in UsemapCondition_List.
 */
namespace Simulator
{
	using System;

	/// <summary>
	/// 에디터에서 이용할 조건 구조체들
	/// </summary>
	public class UsemapCondition_List
	{
		[Serializable]
		public class ValuePlayer : UsemapCondition
		{					// 변수값 비교					// # ValuePlayer
			public int player = default(int);
			public int playerValueIdx = default(int);
			public eQuantity quantity = default(eQuantity);
			public int valNum = default(int);

			public string Title()
			{
				return "변수값 비교 [ 개인 ]";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 변수값이 @ @ 일때.";
			}

			/// <summary>
			/// Returns a new ValuePlayer holding the same four values, so later edits to the copy
			/// leave this one unchanged.
			/// </summary>
			public UsemapEvent Copy()
			{
				return new ValuePlayer
				{
					player = this.player,
					playerValueIdx = this.playerValueIdx,
					quantity = this.quantity,
					valNum = this.valNum
				};
			}

			/// <summary>
			/// The comparison itself is done by the map's ValuePlayer method, given the player, the
			/// variable index, the number and the quantity.
			/// </summary>
			public bool Condition(BattleUseMap useMap)
			{
				return useMap.ValuePlayer(player, playerValueIdx, valNum, quantity);
			}
		}
	}
}
