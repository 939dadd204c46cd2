/*
 * Defines the catalogue of trigger actions that a map editor can place. Each nested class holds
 * the public parameters of one action, with defaults chosen for a freshly placed action, and each
 * class exposes the same four members. Title gives the label shown in the editor. Comment gives a
 * sentence template whose @ marks stand for the parameters. Copy builds a new instance with the
 * same field values, and Action hands those fields to the matching BattleUseMap method. Apart from
 * DisplayMissionText, no class checks, converts or keeps any values; the only state is each
 * instance's own fields. Location parameters come in pairs: Action passes only the index, while
 * the matching string is carried along by Copy alone.
 */
namespace Simulator
{
	using System;
	using UnityEngine;

	/// <summary>
	/// 에디터에서 이용할 구조체들
	/// </summary>
	public class UsemapAction_List
	{
		/// <summary>
		/// Spawns units through BattleUseMap.CreateUnit. Every field except locationStr reaches
		/// that call, but in a different order from the declarations. Adding a parameter means
		/// extending both the Copy initializer and the Action call, or copies and runs silently
		/// drop it.
		/// </summary>
		[Serializable]
		public class CreateUnit : UsemapAction
		{												// 에디터에서 유닛 제작			// # CreateUnit
			public int player = default(int);			// 플레이어 idx					
			public int unitKind = default(int);			// 유닛 kind
			/// <summary>
			/// Defaults to one, so a freshly placed action asks for a single unit rather than the
			/// zero that default(int) would give.
			/// </summary>
			public int unitNum = 1;						// 유닛 몇명
			/// <summary>
			/// Only a label: Action places units by locationIdx, so editing this text without
			/// updating locationIdx does not move the spawn point.
			/// </summary>
			public string locationStr = "Anywhere";		// 위치
			public int subkind = default(int);			// 서브 kind 값
			/// <summary>
			/// Starts at 1 rather than 0, so an untouched action requests level-one units.
			/// </summary>
			public int level = 1;						// 유닛레벨
			/// <summary>
			/// Passed through as one unparsed string. The empty default is forwarded unchanged, and
			/// any parsing of the string happens inside BattleUseMap.CreateUnit.
			/// </summary>
			public string properties = string.Empty;	// 유닛 속성 string값
			public int locationIdx = default(int);      // 위치 idx값
			public int randomPos = 0;                   // 만들어지는 위치 랜덤 (0:1마리면그대로, 여러마리면 범위가 커짐, 1:), (기본값 0)

			public string Title()
			{
				return "유닛 제작";
			}

			public string Comment()
			{
				return "@ 플레이어에게 @ 유닛을 @ 만큼 @ 지점에 [ SubKind: @  Level: @ 속성: @  랜덤위치[0,1]: @ ]로 만듭니다.";
			}

			/// <summary>
			/// Assigns all nine fields explicitly. Any field left out of this initializer would
			/// fall back to its declared default in the copy, for example level back to 1 and
			/// locationStr back to "Anywhere". Strings are immutable, so sharing them between the
			/// original and the copy is harmless.
			/// </summary>
			public UsemapEvent Copy()
			{
				return new CreateUnit { player = this.player, unitKind = this.unitKind, unitNum = this.unitNum, locationStr = this.locationStr, subkind = this.subkind, level = this.level, properties = this.properties, locationIdx = this.locationIdx, randomPos = this.randomPos };
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, unitNum, unitKind, subkind, level, locationIdx, properties,
				// randomPos. The count comes before the kind, and the location sits between level
				// and properties, so reordering fields here changes their meaning without any
				// compile error, because all of these are ints.
				useMap.CreateUnit(player, unitNum, unitKind, subkind, level, locationIdx, properties, randomPos);
			}
		}


		/// <summary>
		/// Ends the match as a win for the player index it holds. The field has no initializer, so
		/// a new instance targets index 0, and Copy carries only that one value.
		/// </summary>
		[Serializable]
		public class Victory : UsemapAction
		{
			// 승리								// # Victory
			public int player;					// 승리 유저번호

			public string Title()
			{
				return "승리";
			}
			public string Comment()
			{
				return "@ 플레이어 팀은 승리합니다. ※그룹이 승리하는게 아닙니다.";
			}

			public UsemapEvent Copy()
			{
				return new Victory { player = this.player };
			}

			public void Action(BattleUseMap useMap)
			{
				// Forwards the index untouched; no range check on player happens in this class.
				useMap.Victory(player);
			}
		}


		/// <summary>
		/// Mirrors Victory but reports a loss. Its only parameter is the player index, which
		/// defaults to 0.
		/// </summary>
		[Serializable]
		public class Defeat : UsemapAction
		{
			// 패배												// # Defeat
			public int player = default(int);					// 패배자 idx

			public string Title()
			{
				return "패배";
			}

			public string Comment()
			{
				return "@ 플레이어는 패배합니다.";
			}

			public UsemapEvent Copy()
			{
				return new Defeat { player = this.player };
			}

			public void Action(BattleUseMap useMap)
			{
				// Passes only the stored index, so a copied Defeat always targets the same player
				// as its source.
				useMap.Defeat(player);
			}
		}


		/// <summary>
		/// Moves one location onto units. Action passes the two location indices first and player
		/// and unitKind after them, the reverse of the declaration order. The two Str fields only
		/// label the locations for the editor.
		/// </summary>
		[Serializable]
		public class MoveLocation : UsemapAction
		{						// 로케이션 이동			// # MoveLocation	// 단순화
			public int player;	                    // 플레이어 번호
			public int unitKind;                    // 유닛 종류
			public int locationSrcIdx;              // 시작 위치
			public int locationDstIdx;              // 목표 위치
			public string locationSrcStr = "Anywhere";
			public string locationDstStr = "Anywhere";

			public string Title()
			{
				return "로케이션 이동";
			}

			public string Comment()
			{
				return "@ 로케이션을 @ 위치의 @ 플레이어 @ 유닛에게 옴깁니다.";
			}

			public UsemapEvent Copy()
			{
				// Unqualified names on the right, such as locationSrcStr, still read from this
				// instance. In an object initializer only the left-hand names refer to the new
				// object, so this matches the this.-qualified lines below.
				return new MoveLocation
				{
					locationSrcStr = locationSrcStr,
					locationDstStr = locationDstStr,
					player = this.player,
					unitKind = this.unitKind,
					locationSrcIdx = this.locationSrcIdx,
					locationDstIdx = this.locationDstIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is locationSrcIdx, locationDstIdx, player, unitKind. All four are ints, so
				// swapping the first two compiles but swaps source and destination.
				useMap.MoveLocation(locationSrcIdx, locationDstIdx, player, unitKind);
			}
		}


		/// <summary>
		/// 기본 텍스트 메시지 표시(범용)<br/>
		/// </summary>
		[Serializable]
		public class DisplayTextMessage : UsemapAction
		{
			/// <summary>
			/// Shows a plain screen text. The three fields reach BattleUseMap.DisplayTextMessage in
			/// declaration order; player and textIdx start at 0 and time starts at 0.
			/// </summary>
			public int player = default(int);
			public int textIdx = default(int);
			/// <summary>
			/// Forwarded as a float without rounding or unit conversion; the Comment template is
			/// the only description of its unit.
			/// </summary>
			public float time = default(float);

			public string Title()
			{
				return "텍스트 출력 - 화면 텍스트 [미구현]";
			}

			public string Comment()
			{
				return "@ 플레이어에게 @ textIdx를 @ 밀리초간 보여줍니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies all three fields. With no strings or reference fields involved, the copy
				// shares nothing with the source.
				return new DisplayTextMessage { player = this.player, textIdx = this.textIdx, time = this.time };
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.DisplayTextMessage(player, textIdx, time);
			}
		}


		/// <summary>
		/// 퀘스트 스타일 텍스트 메시지 표시<br/>
		/// </summary>
		[Serializable]
		public class DisplayNotifyMessage : UsemapAction
		{               // UI만
			/// <summary>
			/// Shows a notify-style message with up to two parameters. Each parameter is described
			/// by a triple: an eUse flag, a player and a player-variable index.
			/// </summary>
			public int player = default(int);

			public int textIdx = default(int);
			public float time = default(float);
			public int type = default(int);
			/// <summary>
			/// Unlike DisplayMissionText, these flags are forwarded as they are and the indices are
			/// never reset. Deciding whether an index is used is left entirely to
			/// BattleUseMap.DisplayNotifyMessage.
			/// </summary>
			public eUse paramUse1, paramUse2;   // 텍스트에 사용될 파라메터 개인변수 사용여부
			public int player1, player2;        // 텍스트에 사용될 파라미터 플레이어
			/// <summary>
			/// Both indices start at 0, so enabling a flag without setting its index reads variable
			/// 0 of the chosen player.
			/// </summary>
			public int playerValueIdx1 = default(int), playerValueIdx2 = default(int); // 텍스트에 사용된 개인변수 위치

			public string Title()
			{
				return "텍스트 출력 - 노티파이 메세지";
			}

			public string Comment()
			{
				return "@ 플레이어에게 @ textIdx를 @ 초간 @ 타입으로 보여줍니다. [param1 @ : 개인변수 @ @ ] [param2 @ : 개인변수 @ @ ] (※param 사용시 @param1@, @param2@로 텍스트를 사용해야 합니다.)";
			}

			public UsemapEvent Copy()
			{
				// Copies all ten fields, including both eUse flags, so a copy renders the same
				// parameter setup as the source.
				return new DisplayNotifyMessage { player = this.player, textIdx = this.textIdx, time = this.time, type = this.type, paramUse1 = this.paramUse1, player1 = this.player1, playerValueIdx1 = this.playerValueIdx1, paramUse2 = this.paramUse2, player2 = this.player2, playerValueIdx2 = this.playerValueIdx2 };
			}

			public void Action(BattleUseMap useMap)
			{
				// Arguments are grouped by kind rather than by parameter: both flags, then both
				// players, then both indices. Counting from one, param1's flag, player and index
				// sit at positions 5, 7 and 9, and param2's at 6, 8 and 10.
				useMap.DisplayNotifyMessage(player, textIdx, time, type, paramUse1, paramUse2, player1, player2, playerValueIdx1, playerValueIdx2);
			}
		}

		/// <summary>
		/// Same parameter scheme as DisplayNotifyMessage but without time and type. None of the
		/// fields has an initializer, so ints start at 0 and both flags at default(eUse).
		/// </summary>
		[Serializable]
		public class DisplayNotifyMessageForNotifySystem : UsemapAction
		{    // UI만
			public int player;

			public int textIdx;
			public eUse paramUse1, paramUse2;   // 텍스트에 사용될 파라메터 개인변수 사용여부
			public int player1, player2;        // 텍스트에 사용될 파라미터 플레이어
			public int playerValueIdx1, playerValueIdx2; // 텍스트에 사용된 개인변수 위치

			public string Title()
			{
				return "텍스트 출력 - 노티파이 시스템 메세지";
			}

			public string Comment()
			{
				return "@ 플레이어에게 @ textIdx[NotifySystem]를 보여줍니다. [MainParam @ : 개인변수 @ @ ] [SubParam @ : 개인변수 @ @ ] (※param 사용시 @param@으로 텍스트를 사용해야 합니다.)";
			}

			public UsemapEvent Copy()
			{
				// Copies all eight fields; leaving out one half of a parameter triple would make
				// the copy show a different value than the source.
				return new DisplayNotifyMessageForNotifySystem { player = this.player, textIdx = this.textIdx, paramUse1 = this.paramUse1, player1 = this.player1, playerValueIdx1 = this.playerValueIdx1, paramUse2 = this.paramUse2, player2 = this.player2, playerValueIdx2 = this.playerValueIdx2 };
			}

			public void Action(BattleUseMap useMap)
			{
				// Grouped as in DisplayNotifyMessage: paramUse1, paramUse2, player1, player2,
				// playerValueIdx1, playerValueIdx2 after player and textIdx.
				useMap.DisplayNotifyMessageForNotifySystem(player, textIdx, paramUse1, paramUse2, player1, player2, playerValueIdx1, playerValueIdx2);
			}
		}

		/// <summary>
		/// Assigns a CPU AI, given by name, to a player. The name is a free-form string that
		/// defaults to empty and is forwarded without any lookup or check here.
		/// </summary>
		[Serializable]
		public class SetCpuAI : UsemapAction
		{
			public int player;
			public string cpuAI = string.Empty;

			public string Title()
			{
				return "CPUAI 세팅";
			}

			public string Comment()
			{
				return "@ 플레이어에게 @ CPUAI를 세팅합니다";
			}

			public UsemapEvent Copy()
			{
				return new SetCpuAI { player = this.player, cpuAI = this.cpuAI };
			}

			public void Action(BattleUseMap useMap)
			{
				// The target method is SetCpuAi, with a lower-case i, unlike this class's name.
				useMap.SetCpuAi(this.player, this.cpuAI);
			}
		}


		/// <summary>
		/// Changes a shared variable chosen by valueIdx. The amount is a range from valNumRandMin
		/// to valNumRandMax, and modifyValue chooses the operation. How the range becomes a single
		/// number is decided in BattleUseMap.ModifyValue.
		/// </summary>
		[Serializable]
		public class ModifyValue : UsemapAction
		{						// 변수값 조정					// # ModifyValue	// 공통
			public int valueIdx = default(int);	// 변수 채널값 (변수값)
			/// <summary>
			/// Both bounds start at 0. Neither is checked or reordered here, so a minimum above the
			/// maximum reaches BattleUseMap exactly as entered.
			/// </summary>
			public int valNumRandMin = default(int);
			public int valNumRandMax = default(int);
			/// <summary>
			/// default(eModifyValue) is the enum's zero member. A new action therefore uses
			/// whichever operation that member names until it is changed in the editor.
			/// </summary>
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "변수값 조정 [ 공통 ]";
			}

			public string Comment()
			{
				return "@ 변수를 @ ~ @ 만큼 @ 합니다.";
			}

			public UsemapEvent Copy()
			{
				return new ModifyValue
				{
					valueIdx = this.valueIdx,
					valNumRandMin = this.valNumRandMin,
					valNumRandMax = this.valNumRandMax,
					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Arguments follow declaration order: index, lower bound, upper bound, operation.
				useMap.ModifyValue(valueIdx, valNumRandMin, valNumRandMax, modifyValue);
			}
		}


		/// <summary>
		/// Combines two shared variables. valueIdxSrc supplies the amount and valueIdxDst receives
		/// the result of modifyValue.
		/// </summary>
		[Serializable]
		public class ValueToValue : UsemapAction
		{                       // 변수값끼리 조정				// # ValueToValue
			public int valueIdxDst = default(int);
			public int valueIdxSrc = default(int);
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "변수값끼리 조정 [ 공통 ]";
			}

			public string Comment()
			{
				return "@ 변수를 @ 변수값 만큼 @ 시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new ValueToValue
				{
					valueIdxDst = this.valueIdxDst,
					valueIdxSrc = this.valueIdxSrc,
					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Destination comes first, matching the field order. Swapping the two indices
				// changes which variable is written, not just the order of arguments.
				useMap.ValueToValue(valueIdxDst, valueIdxSrc, modifyValue);
			}
		}

		/// <summary>
		/// Per-player counterpart of ModifyValue. The added player field chooses whose variable
		/// playerValueIdx addresses, and the random range and operation are forwarded in the same
		/// way.
		/// </summary>
		[Serializable]
		public class ModifyValuePlayer : UsemapAction
		{					// 변수값 조정					// # ModifyValue
			public int player = default(int);
			public int playerValueIdx = default(int);
			public int valNumRandMin = default(int);
			public int valNumRandMax = default(int);
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "변수값 조정 [ 개인 ]";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 변수를 @ ~ @ 만큼 @ 합니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies all five fields, so the copy keeps both the target variable and the
				// range.
				return new ModifyValuePlayer
				{
					player = this.player,
					playerValueIdx = this.playerValueIdx,
					valNumRandMin = this.valNumRandMin,
					valNumRandMax = this.valNumRandMax,

					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, playerValueIdx, min, max, operation, which matches the
				// declarations.
				useMap.ModifyValuePlayer(player, playerValueIdx, valNumRandMin, valNumRandMax, modifyValue);
			}
		}


		/// <summary>
		/// Combines two per-player variables. Source and destination each pair a player with a
		/// variable index, and nothing here stops both pairs from naming the same variable.
		/// </summary>
		[Serializable]
		public class ValueToValuePlayer : UsemapAction
		{                       // 변수값끼리 조정				// # ValueToValue
			public int playerDst = default(int);
			public int playerValueIdxDst = default(int);
			public int playerSrc = default(int);
			public int playerValueIdxSrc = default(int);
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "변수값끼리 조정 [ 개인 ]";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 변수를 @ 플레이어의 @ 변수값만큼 @ 시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new ValueToValuePlayer
				{
					playerDst = this.playerDst,
					playerValueIdxDst = this.playerValueIdxDst,
					playerSrc = this.playerSrc,
					playerValueIdxSrc = this.playerValueIdxSrc,
					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Destination pair first, then source pair, then the operation, exactly as
				// declared.
				useMap.ValueToValuePlayer(playerDst, playerValueIdxDst, playerSrc, playerValueIdxSrc, modifyValue);
			}
		}

		/// <summary>
		/// Uses shared variable valueIdx as the amount applied to player's variable playerValueIdx,
		/// so data flows from the common store into one player's store.
		/// </summary>
		[Serializable]
		public class CommonValueToPlayerValue : UsemapAction
		{     // 변수값끼리 조정				// # ValueToValue
			public int player = default(int);
			public int playerValueIdx = default(int);
			public int valueIdx = default(int);
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "변수값끼리 조정 [ 공통->개인 ]";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 변수를 @ 공통 변수값만큼 @ 시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new CommonValueToPlayerValue
				{
					player = this.player,
					playerValueIdx = this.playerValueIdx,
					valueIdx = this.valueIdx,
					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// The player-side pair comes first and the shared index third, which matches the
				// field order.
				useMap.CommonValueToPlayerValue(player, playerValueIdx, valueIdx, modifyValue);
			}
		}

		/// <summary>
		/// Reverse of CommonValueToPlayerValue: player's variable playerValueIdx is the amount
		/// applied to shared variable valueIdx.
		/// </summary>
		[Serializable]
		public class PlayerValueToCommonValue : UsemapAction
		{     // 변수값끼리 조정					// # ValueToValue
			public int valueIdx = default(int);
			public int player = default(int);
			public int playerValueIdx = default(int);
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "변수값끼리 조정 [ 개인->공통 ]";
			}

			public string Comment()
			{
				return "@ 공통 변수를 @ 플레이어의 @ 변수값만큼 @ 시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new PlayerValueToCommonValue
				{
					valueIdx = this.valueIdx,
					player = this.player,
					playerValueIdx = this.playerValueIdx,
					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// The shared index is passed first here, whereas CommonValueToPlayerValue passes
				// it third. Each call follows its own class's field order.
				useMap.PlayerValueToCommonValue(valueIdx, player, playerValueIdx, modifyValue);
			}
		}

		/// <summary>
		/// Reads stats of matching units at locationIdxSrc into a player variable. The status
		/// fields act as selectors rather than amounts; the editor text says 1 applies a stat, -1
		/// skips it, and only one selected stat is reflected.
		/// </summary>
		[Serializable]
		public class UnitStateToPlayerValue : UsemapAction
		{       // 변수값 조정			// # ModifyValue
			public int locationIdxSrc = default(int);
			public string locationStrSrc = "Anywhere";
			public int player = default(int);
			public int unitKind = default(int);
			public int playerValueIdx = default(int);           // 변수 채널값 (변수값)
			public eModifyValue modifyValue = default(eModifyValue);

			/// <summary>
			/// All five selectors start at -1, so a new action selects no stat until one is set.
			/// The two speed selectors are floats, so the same -1 appears as -1.0f.
			/// </summary>
			public int status_MaxHP = -1;                  // -1 이라면 무시
			public int status_HP = -1;
			public int status_ATK = -1;
			public float status_ATKSPD = -1.0f;
			public float status_MOVESPD = -1.0f;

			public string Title()
			{
				return "변수값 조정 [유닛 능력치->개인 ]";
			}

			public string Comment()
			{
				return "@ 위치에 있는 @ 플레이어 @ 유닛의 스텟을 @ 개인변수에 @ 시킵니다.    MaxHP @ HP @ ATK @ ATKSPD @ MOVESPD @ [※음수로 되있는 항목은 계산하지 않습니다.(1적용, -1미적용, 위 능력치 중 선택된 하나의 능력치만 반영합니다.)]";
			}

			public UsemapEvent Copy()
			{
				// Copies all eleven fields, including every selector. Dropping one would reset it
				// to -1 in the copy and silently deselect that stat.
				return new UnitStateToPlayerValue
				{
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					player = this.player,
					unitKind = this.unitKind,
					playerValueIdx = this.playerValueIdx,
					modifyValue = this.modifyValue,

					status_MaxHP = this.status_MaxHP,
					status_HP = this.status_HP,
					status_ATK = this.status_ATK,
					status_ATKSPD = this.status_ATKSPD,
					status_MOVESPD = this.status_MOVESPD
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// player and unitKind come before locationIdxSrc, the opposite of the declaration
				// order. The five selectors follow in MaxHP, HP, ATK, ATKSPD, MOVESPD order.
				useMap.UnitStateToPlayerValue(player, unitKind, locationIdxSrc, playerValueIdx, modifyValue,
					status_MaxHP, status_HP, status_ATK, status_ATKSPD, status_MOVESPD);
			}
		}


		/// <summary>
		/// Moves a player's view to a location. Only locationIdx reaches BattleUseMap; locationStr
		/// is editor text carried by Copy.
		/// </summary>
		[Serializable]
		public class CenterView : UsemapAction
		{					// 화면이동						// # CenterView
			public int player = default(int);
			public int locationIdx = default(int);
			public string locationStr = "Anywhere";

			public string Title()
			{
				return "화면 이동";
			}

			public string Comment()
			{
				return "@ 플레이어의 화면을 @ 지점으로 이동시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new CenterView
				{
					player = this.player,
					locationStr = locationStr,
					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Passes the player index and then the location index; the label string plays no
				// part in the call.
				useMap.CenterView(player, locationIdx);
			}
		}


		/// <summary>
		/// Switches two kinds of player control with eUse flags. According to the editor text, the
		/// Use state means the control is blocked, so setting a flag to Use locks the control.
		/// </summary>
		[Serializable]
		public class PlayerCommandControl : UsemapAction
		{
			public int player = default(int);
			/// <summary>
			/// Both flags start at default(eUse) and are forwarded unchanged, with display control
			/// before unit control.
			/// </summary>
			public eUse displayControl;
			public eUse unitControl;

			public string Title()
			{
				return "플레이어 컨트롤 제어";
			}

			public string Comment()
			{
				return "@ 플레이어의 컨트롤을 제어합니다. [ 화면이동: @ 유닛선택: @  *Use 상태면 '컨트롤 불가' 입니다. ]";
			}

			public UsemapEvent Copy()
			{
				return new PlayerCommandControl
				{
					player = this.player,
					displayControl = this.displayControl,
					unitControl = this.unitControl
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.PlayerCommandControl(player, displayControl, unitControl);
			}
		}


		/// <summary>
		/// Asks BattleUseMap.Wait to pause for waitTime; the editor text describes it as seconds
		/// before the next action runs. The default 0 requests a zero-length wait.
		/// </summary>
		public class WAIT : UsemapAction
		{						// 대기							// # WAIT			// 있음
			public float waitTime = default(float);

			public string Title()
			{
				return "대기";
			}

			public string Comment()
			{
				return "@ 초간 대기한뒤 다음 실행절을 작동 시킵니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies the single float, so a copied wait has the same length as its source.
				return new WAIT
				{
					waitTime = this.waitTime
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.Wait(waitTime);
			}
		}


		/// <summary>
		/// Has no parameters. Copy returns a fresh empty instance, and Action only calls
		/// BattleUseMap.PreserveTrigger.
		/// </summary>
		public class PRESERVE_TRIGGER : UsemapAction
		{					// 트리거 보존					// # PRESERVE_TRIGGER    // 있음
			public string Title()
			{
				return "트리거 보존";
			}

			public string Comment()
			{
				return "해당 트리거를 보존시킵니다.";
			}

			public UsemapEvent Copy()
			{
				var a = new PRESERVE_TRIGGER();
				return a;
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.PreserveTrigger();
			}
		}


		/// <summary>
		/// Kills unitNum units of unitKind owned by player at locationIdx. unitNum defaults to 1,
		/// so a new action targets one unit rather than zero.
		/// </summary>
		public class KILL_UNIT : UsemapAction
		{
			public int player = default(int);
			public int unitKind = default(int);
			public int locationIdx = default(int);
			public string locationStr = "Anywhere";
			public int unitNum = 1;

			public string Title()
			{
				return "죽이기";
			}

			public string Comment()
			{
				return "@ 위치의 @ 플레이어의 @ 유닛을 @ 명 죽입니다.";
			}

			public UsemapEvent Copy()
			{
				// Unqualified locationStr and unitNum on the right read this instance's values,
				// the same as the this.-qualified lines.
				return new KILL_UNIT
				{
					player = this.player,
					unitKind = this.unitKind,
					unitNum = unitNum,
					locationStr = locationStr,
					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, unitKind, unitNum, locationIdx. The count precedes the location
				// although the fields list the location first, and all four are ints, so a swap
				// would still compile.
				useMap.KillUnit(player, unitKind, unitNum, locationIdx);
			}
		}
		/// <summary>
		/// Same fields, defaults and argument order as KILL_UNIT, but routed to
		/// BattleUseMap.RemoveUnit instead of KillUnit.
		/// </summary>
		public class REMOVE_UNIT : UsemapAction
		{
			public int player = default(int);
			public int unitKind = default(int);
			public int locationIdx = default(int);
			public string locationStr = "Anywhere";
			public int unitNum = 1;

			public string Title()
			{
				return "제거하기";
			}

			public string Comment()
			{
				return "@ 위치의 @ 플레이어의 @ 유닛을 @ 명 제거합니다.";
			}

			public UsemapEvent Copy()
			{
				return new REMOVE_UNIT
				{
					player = this.player,
					unitKind = this.unitKind,
					unitNum = unitNum,
					locationStr = locationStr,
					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Mirrors KILL_UNIT's call shape exactly, so a fix to one call's argument order
				// probably applies to the other as well.
				useMap.RemoveUnit(player, unitKind, unitNum, locationIdx);
			}
		}

		/// <summary>
		/// 스타의 유닛 이동땅에 해당합니다.<br/>
		/// </summary>
		[Serializable]
		public class ORDER_MOVE : UsemapAction
		{                   // 유닛 이동 - 무브땅            // # ORDER_MOVE     // 있음
			/// <summary>
			/// Issues a move order between two locations. Unlike KILL_UNIT, unitNum here defaults
			/// to 0, so the count has to be set explicitly in the editor.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);
			public int unitNum = default(int);
			public int locationSrcIdx = default(int);
			public int locationDstIdx = default(int);
			public string locationSrcStr = "Anywhere";
			public string locationDstStr = "Anywhere";

			public string Title()
			{
				return "유닛 이동 - 무브땅";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 유닛을 @ 명 @ 위치로부터 @ 위치로 무브땅시킵니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies both index fields and both label strings, so the copy keeps the editor
				// labels in step with the indices.
				return new ORDER_MOVE
				{
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					locationSrcStr = this.locationSrcStr,
					locationDstStr = this.locationDstStr,
					locationSrcIdx = this.locationSrcIdx,
					locationDstIdx = this.locationDstIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, unitKind, unitNum, source index, destination index. The two Str
				// labels are not passed.
				useMap.OrderMove(player, unitKind, unitNum, locationSrcIdx, locationDstIdx);
			}
		}


		/// <summary>
		/// 모든 유닛을 대상으로 합니다. s키 사용 시 손실됩니다.
		/// </summary>
		[Serializable]
		public class ORDER_ATTACK : UsemapAction
		{                   // 유닛 이동 - 어택땅            // # ORDER_ATTACK
			/// <summary>
			/// Same fields, defaults and call shape as ORDER_MOVE, but routed to OrderAttack.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);
			public int unitNum = default(int);
			public int locationSrcIdx = default(int);
			public int locationDstIdx = default(int);
			public string locationSrcStr = "Anywhere";
			public string locationDstStr = "Anywhere";

			public string Title()
			{
				return "유닛 이동 - 어택땅";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 유닛을 @ 명 @ 위치로부터 @ 위치로 어택땅시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new ORDER_ATTACK
				{
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					locationSrcStr = this.locationSrcStr,
					locationDstStr = this.locationDstStr,
					locationSrcIdx = this.locationSrcIdx,
					locationDstIdx = this.locationDstIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Source index before destination index, the same as ORDER_MOVE, so both calls can
				// be kept in step.
				useMap.OrderAttack(player, unitKind, unitNum, locationSrcIdx, locationDstIdx);
			}
		}


		/// <summary>
		/// Sets how often triggers are checked, in checks per second according to the editor text.
		/// repeatNum defaults to 1 and is forwarded without clamping, so 0 or negative values reach
		/// SetTriggerRepeatCycle unchanged.
		/// </summary>
		[Serializable]
		public class TRIGGER_REPEAT_CYCLE : UsemapAction
		{   // 트리거 반복 주기				// # TRIGGER_REPEAT_CYCLE
			public int repeatNum = 1;

			public string Title()
			{
				return "트리거 반복 주기";
			}

			public string Comment()
			{
				return "1초당 @ 회 트리거를 체크합니다.";
			}

			public UsemapEvent Copy()
			{
				return new TRIGGER_REPEAT_CYCLE
				{
					repeatNum = this.repeatNum
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.SetTriggerRepeatCycle(repeatNum);
			}
		}


		[Serializable]
		public class DISPLAY_QUESTMESSAGE : UsemapAction
		{                           // 퀘스트 메세지						// # DISPLAY_QUESTMESSAGE
			/// <summary>
			/// Shows a quest message. questTalkSide takes 0 for left and 1 for right according to
			/// the editor text; the default 0 means left.
			/// </summary>
			public int player = default(int);
			public int questTalkSide = default(int);
			/// <summary>
			/// Passed as the text-key argument; the empty default is forwarded unchanged.
			/// </summary>
			public string testKey = string.Empty;

			public string Title()
			{
				return "텍스트 출력 - 퀘스트 메세지";
			}

			public string Comment()
			{
				return "@ 플레이어에게 퀘스트 메세지를 출력합니다. [ TextKey: @ Side: @ ]    0:왼쪽 1:오른쪽";
			}

			public UsemapEvent Copy()
			{
				return new DISPLAY_QUESTMESSAGE
				{
					player = this.player,
					testKey = this.testKey,
					questTalkSide = this.questTalkSide
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// testKey is passed before questTalkSide, although the side is declared first. The
				// int and string types differ, so swapping them would not compile.
				useMap.DisplayQuestMessage(player, testKey, questTalkSide);
			}
		}

		/// <summary>
		/// Hides quest messages for a player. questTalkSide starts at 2, so a new action hides both
		/// sides; 2 is a value DISPLAY_QUESTMESSAGE's editor text does not list.
		/// </summary>
		[Serializable]
		public class HIDE_QUESTMESSAGE : UsemapAction
		{                   // 퀘스트 메세지						// # HIDE_QUESTMESSAGE
			public int player = default(int);
			public int questTalkSide = 2;   // 2는 전체

			public string Title()
			{
				return "텍스트 감추기 - 퀘스트 메세지";
			}

			public string Comment()
			{
				return "@ 플레이어의 퀘스트 메세지를 감춥니다. [ Side: @ ]    0:왼쪽 1:오른쪽 2:전체";
			}

			public UsemapEvent Copy()
			{
				return new HIDE_QUESTMESSAGE
				{
					player = this.player,
					questTalkSide = this.questTalkSide
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Passes the side value unchanged, including the default 2.
				useMap.HideQuestMessage(player, questTalkSide);
			}
		}

		/// <summary>
		/// Spawns an effect at a location. effectPref starts out as a folder prefix only, so an
		/// unedited action forwards just that prefix. playTime defaults to 5, scale to 1, and
		/// endTime and direction to 0.
		/// </summary>
		[Serializable]
		public class CreateEffect : UsemapAction
		{						// 이펙트 제작						// # CreateEffect
			public string effectPref = "Prefabs/Effects/";
			public string locationStr = "Anywhere";
			public float playTime = 5;
			public float endTime = default(float);
			public float scale = 1.0f;
			public int locationIdx = default(int);
			public float direction = default(float);    // 방향

			public string Title()
			{
				return "이펙트 제작";
			}

			public string Comment()
			{
				return "@ 이펙트를 @ 지점에 [ Play: @ End: @ ]초간 @ 크기 @ 각도로 만듭니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies all seven fields. The prefab string is shared, which is harmless because
				// strings are immutable.
				return new CreateEffect
				{
					effectPref = this.effectPref,
					locationStr = this.locationStr,
					playTime = this.playTime,
					endTime = this.endTime,
					scale = this.scale,
					locationIdx = this.locationIdx,
					direction = this.direction
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is effectPref, locationIdx, playTime, endTime, scale, direction.
				// locationStr is not passed.
				useMap.CreateEffect(effectPref, locationIdx, playTime, endTime, scale, direction);
			}
		}

		/// <summary>
		/// Attaches an effect to matching units at a location. It uses the same defaults as
		/// CreateEffect but has no direction field.
		/// </summary>
		[Serializable]
		public class CreateEffectForUnit : UsemapAction
		{				// 이펙트 유닛에 붙이기							// CreateEffectForUnit
			public string effectPref = "Prefabs/Effects/";
			public string locationStr = "Anywhere";
			public int player = default(int);
			public int unitKind = default(int);
			public float playTime = 5;
			public float endTime = default(float);
			public float scale = 1.0f;
			public int locationIdx = default(int);

			public string Title()
			{
				return "이펙트 유닛에게 붙이기";
			}

			public string Comment()
			{
				return "@ 이펙트를 @ 지점의 @ 플레이어 @ 유닛에게 [ Play: @ End: @ ]초간 @ 크기로 붙입니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies all eight fields, including the unused-by-Action label locationStr, so
				// the copy shows the same location name.
				return new CreateEffectForUnit
				{
					effectPref = this.effectPref,
					locationStr = this.locationStr,
					player = this.player,
					unitKind = this.unitKind,
					playTime = this.playTime,
					endTime = this.endTime,
					scale = this.scale,
					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// The location index comes before player and unitKind, unlike the field order,
				// followed by the timing and scale values.
				useMap.CreateEffectForUnit(this.effectPref, this.locationIdx, this.player, this.unitKind, this.playTime, this.endTime, this.scale);
			}
		}

		/// <summary>
		/// 1:1때만 등장<br/>
		/// UI를 이용합니다.
		/// </summary>
		[Serializable]
		public class CreateUIEffect : UsemapAction
		{						// 이펙트 제작 UI				// # CreateUIEffect
			/// <summary>
			/// Creates an effect inside a UI panel for a player. usePos starts as eUse.Use, so
			/// according to the editor text a new action places the effect at posX, posY.
			/// </summary>
			public int player = default(int);
			public string effectPref = "Prefabs/Effects/";
			/// <summary>
			/// A second path prefix, naming the UI panel the effect goes into. It is forwarded
			/// alongside effectPref without being joined to it.
			/// </summary>
			public string uiPanelPref = "AttackMain_PVP10/";
			public float playTime = 5;
			public float endTime = default(float);
			public float scale = 1.0f;
			public float direction = default(float); // 방향
			/// <summary>
			/// Both coordinates start at 0, so with the default usePos a new effect appears at (0,
			/// 0) until they are set.
			/// </summary>
			public float posX = default(float), posY = default(float);
			public eUse usePos = eUse.Use;

			public string Title()
			{
				return "이펙트 제작 [ UI ]";
			}

			public string Comment()
			{
				return "@ 플레이어에게 @ 이펙트를 [ Play: @ End: @ ]초간 @ 크기 @ 각도로 만듭니다. [ 출력 위치 usePos : @  (x: @ y: @ ) (uiPath: @ ) *use 경우 x,y 좌표를 사용합니다.]";
			}

			public UsemapEvent Copy()
			{
				return new CreateUIEffect
				{
					player = this.player,
					effectPref = this.effectPref,
					uiPanelPref = this.uiPanelPref,
					playTime = this.playTime,
					endTime = this.endTime,
					scale = this.scale,
					direction = this.direction,
					posX = this.posX,
					posY = this.posY,
					usePos = this.usePos
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Passes all ten fields in declaration order to CreateEffectUI; the word order in
				// that method name differs from this class's name.
				useMap.CreateEffectUI(this.player, this.effectPref, this.uiPanelPref, this.playTime, this.endTime, this.scale, this.direction, this.posX, this.posY, this.usePos);
			}
		}

		/// <summary>
		/// Removes effects named by effectPref at a location. Action passes the location index
		/// first and the prefab path second.
		/// </summary>
		[Serializable]
		public class RemoveEffect : UsemapAction
		{						// 이펙트 제거					// #  RemoveEffect
			public int locationIdx = default(int);
			public string locationStr = "Anywhere";
			public string effectPref = "Prefabs/Effects/";

			public string Title()
			{
				return "이펙트 제거";
			}

			public string Comment()
			{
				return "@ 지점의 @ 이펙트를 제거합니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies the label, prefab path and index, keeping the editor display of the copy
				// identical to the source.
				return new RemoveEffect
				{
					locationStr = this.locationStr,
					effectPref = this.effectPref,
					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.RemoveEffect(locationIdx, effectPref);
			}
		}

		/// <summary>
		/// Removes a UI effect for one player. It needs only the player and the prefab path, both
		/// forwarded in declaration order.
		/// </summary>
		[Serializable]
		public class RemoveEffectUI : UsemapAction
		{                       // 이펙트 제거 UI				// RemoveEffectUI
			public int player = default(int);
			public string effectPref = "Prefabs/Effects/";

			public string Title()
			{
				return "이펙트 제거 [ UI ]";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ UI이펙트를 제거합니다.";
			}

			public UsemapEvent Copy()
			{
				return new RemoveEffectUI
				{
					player = this.player,
					effectPref = this.effectPref
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.RemoveEffectUI(this.player, this.effectPref);
			}
		}

		/// <summary>
		/// Starts a weather effect. weatherId and time both default to 0, and the editor text
		/// describes time in seconds.
		/// </summary>
		[Serializable]
		public class ActiveWeather : UsemapAction
		{						// 기후 발동						// # ActiveWeather
			public int weatherId = default(int);
			public float time = default(float);

			public string Title()
			{
				return "기후 발동";
			}

			public string Comment()
			{
				return "@ 기후를 @ 초 동안 발동시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new ActiveWeather
				{
					weatherId = this.weatherId,
					time = this.time
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Forwards the id and then the duration, with no check on either.
				useMap.ActiveWeather(weatherId, time);
			}
		}


		/// <summary>
		/// Has no parameters; Copy returns a fresh instance and Action calls
		/// BattleUseMap.StopWeather.
		/// </summary>
		[Serializable]
		public class EndWeather : UsemapAction
		{                   // 기후 정지						// EndWeather
			public string Title()
			{
				return "기후 정지";
			}

			public string Comment()
			{
				return "발동되어 있는 기후를 멈춥니다.";
			}

			public UsemapEvent Copy()
			{
				var a = new EndWeather();
				return a;
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.StopWeather();
			}
		}


		/// <summary>
		/// Teleports units between two locations. unitNum defaults to 0 here, unlike KILL_UNIT's 1,
		/// so the count has to be set.
		/// </summary>
		[Serializable]
		public class WarpUnit : UsemapAction
		{						// 순간이동						// # WarpUnit
			public int player = default(int);             // WorldMgr.player
			public int unitKind = default(int);        // 유닛 종류
			public int unitNum = default(int);                // 몇마리
			public int locationIdxSrc = default(int);           // 기존위치
			public int locationIdxDst = default(int);           // 이동위치
			public string locationStrSrc = "Anywhere";
			public string locationStrDst = "Anywhere";

			public string Title()
			{
				return "유닛 순간이동";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 유닛을 @ 만큼 @ 지역에서 @ 지역으로 옴깁니다.";
			}

			public UsemapEvent Copy()
			{
				return new WarpUnit
				{
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					locationStrSrc = locationStrSrc,
					locationStrDst = locationStrDst,
					locationIdxSrc = this.locationIdxSrc,
					locationIdxDst = this.locationIdxDst
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, unitKind, unitNum, source index, destination index, matching
				// the ORDER_MOVE call shape.
				useMap.WarpUnit(player, unitKind, unitNum, locationIdxSrc, locationIdxDst);
			}
		}


		/// <summary>
		/// Applies modifyValue with absolute stat amounts to unitNum matching units at
		/// locationIdxSrc. According to the editor text, any stat left negative, as every stat is
		/// by default, is not calculated.
		/// </summary>
		[Serializable]
		public class ModifyUnitStatus : UsemapAction
		{					// 유닛 능력치 수정				// # ModifyUnitStatus
			public int player = default(int);         // WorldMgr.player
			public int unitKind = default(int);    // 유닛 종류
			public int unitNum = default(int);            // 몇마리

			public eModifyValue modifyValue = default(eModifyValue);
			public int locationIdxSrc = default(int);       // 수정할 위치idx 위치 기존 방식
			public string locationStrSrc = "Anywhere";

			/// <summary>
			/// For example, status_ATK set to 10 with the other four left at -1 asks for a change
			/// to attack only.
			/// </summary>
			public int status_MaxHP = -1;                  // -1 이라면 무시
			public int status_HP = -1;
			public int status_ATK = -1;
			public float status_ATKSPD = -1.0f;
			public float status_MOVESPD = -1.0f;

			public string Title()
			{
				return "유닛 능력치 수정";
			}

			public string Comment()
			{
				return "@ 위치에 있는 @ 플레이어 @ 유닛 @ 명 스텟을 @ 시킵니다.    MaxHP @ HP @ ATK @ ATKSPD @ MOVESPD @     ※음수로 되있는 항목은 계산하지 않습니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies all eleven fields. A stat left out here would reset to -1 in the copy and
				// silently stop being applied.
				return new ModifyUnitStatus
				{
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					modifyValue = this.modifyValue,

					status_MaxHP = this.status_MaxHP,
					status_HP = this.status_HP,
					status_ATK = this.status_ATK,
					status_ATKSPD = this.status_ATKSPD,
					status_MOVESPD = this.status_MOVESPD
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, unitKind, unitNum, locationIdxSrc, modifyValue, then the five
				// stats in MaxHP, HP, ATK, ATKSPD, MOVESPD order.
				useMap.ModifyUnitStatus(player, unitKind, unitNum, locationIdxSrc, modifyValue,
					status_MaxHP, status_HP, status_ATK, status_ATKSPD, status_MOVESPD);
			}
		}


		/// <summary>
		/// Percentage version of ModifyUnitStatus. According to the editor text, each stat is
		/// entered between 0 and 1, so 0.2 means twenty percent, and negatives are still skipped.
		/// </summary>
		[Serializable]
		public class ModifyUnitStatusPer : UsemapAction
		{					// 유닛 능력치 수정				// # ModifyUnitStatus
			public int player = default(int);         // WorldMgr.player
			public int unitKind = default(int);    // 유닛 종류
			public int unitNum = default(int);            // 몇마리

			public eModifyValue modifyValue = default(eModifyValue);
			public int locationIdxSrc = default(int);       // 수정할 위치idx 위치 기존 방식
			public string locationStrSrc = "Anywhere";

			/// <summary>
			/// Unlike ModifyUnitStatus, MaxHP, HP and ATK are floats here, so fractional
			/// percentages such as 0.25 reach ModifyUnitStatusPer intact.
			/// </summary>
			public float status_MaxHP = -1.0f;                  // -1 이라면 무시
			public float status_HP = -1.0f;
			public float status_ATK = -1.0f;
			public float status_ATKSPD = -1.0f;
			public float status_MOVESPD = -1.0f;

			public string Title()
			{
				return "유닛 능력치 수정 - 백분율";
			}

			public string Comment()
			{
				return "@ 위치에 있는 @ 플레이어 @ 유닛 @ 명 스텟을 @ 시킵니다.    MaxHP @ HP @ ATK @ ATKSPD @ MOVESPD @     ※음수로 되있는 항목은 계산하지 않습니다. [0~1 사이의 값으로 입력. 백분율로 적용 됩니다.]";
			}

			public UsemapEvent Copy()
			{
				return new ModifyUnitStatusPer
				{
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					modifyValue = this.modifyValue,

					status_MaxHP = this.status_MaxHP,
					status_HP = this.status_HP,
					status_ATK = this.status_ATK,
					status_ATKSPD = this.status_ATKSPD,
					status_MOVESPD = this.status_MOVESPD
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Same argument shape as ModifyUnitStatus, but every stat is passed as a float.
				useMap.ModifyUnitStatusPer(player, unitKind, unitNum, locationIdxSrc, modifyValue,
					status_MaxHP, status_HP, status_ATK, status_ATKSPD, status_MOVESPD);
			}
		}

		/// <summary>
		/// Takes the amount from player variable playerValueIdx. The status fields become flags, 1
		/// to apply and -1 to skip, according to the editor text.
		/// </summary>
		[Serializable]
		public class ModifyUnitStatusToPlayerValue : UsemapAction
		{             // 유닛 능력치 수정				// # ModifyUnitStatus
			public int player = default(int);         // WorldMgr.player
			public int unitKind = default(int);    // 유닛 종류
			public int unitNum = default(int);            // 몇마리

			public int playerValueIdx = default(int);      // 사용될 개인변수
			public eModifyValue modifyValue = default(eModifyValue);
			public int locationIdxSrc = default(int);       // 수정할 위치idx 위치 기존 방식
			public string locationStrSrc = "Anywhere";

			/// <summary>
			/// All five flags start at -1, so a new action changes no stat even with playerValueIdx
			/// set.
			/// </summary>
			public int status_MaxHP = -1;       // -1 이라면 무시
			public int status_HP = -1;
			public int status_ATK = -1;
			public float status_ATKSPD = -1.0f;
			public float status_MOVESPD = -1.0f;

			public string Title()
			{
				return "유닛 능력치 수정 - 개인 변수";
			}

			public string Comment()
			{
				return "@ 위치에 있는 @ 플레이어 @ 유닛 @ 명 스텟을 @ 개인변수만큼 @ 시킵니다.    MaxHP @ HP @ ATK @ ATKSPD @ MOVESPD @     ※음수로 되있는 항목은 계산하지 않습니다.(1적용, -1미적용)";
			}

			public UsemapEvent Copy()
			{
				return new ModifyUnitStatusToPlayerValue
				{
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					playerValueIdx = this.playerValueIdx,
					modifyValue = this.modifyValue,

					status_MaxHP = this.status_MaxHP,
					status_HP = this.status_HP,
					status_ATK = this.status_ATK,
					status_ATKSPD = this.status_ATKSPD,
					status_MOVESPD = this.status_MOVESPD
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// playerValueIdx is placed between locationIdxSrc and modifyValue; the rest
				// matches ModifyUnitStatus's call.
				useMap.ModifyUnitStatusToPlayerValue(player, unitKind, unitNum, locationIdxSrc, playerValueIdx, modifyValue,
					status_MaxHP, status_HP, status_ATK, status_ATKSPD, status_MOVESPD);
			}
		}


		/// <summary>
		/// Changes the cooldown of one magic slot on matching units. coolTime is a float amount
		/// combined through modifyValue, and magicSlot defaults to 0.
		/// </summary>
		[Serializable]
		public class ModifyUnitCoolTime : UsemapAction
		{                   // 유닛 쿨타임 조절				// # ModifyUnitCoolTime
			public int player = default(int);			// 플레이어
			public int unitKind = default(int);		// 유닛종
			public int unitNum = default(int);			// 유닛개체수

			public eModifyValue modifyValue = default(eModifyValue);    // 수정 타입
			public int magicSlot = default(int);		// 마법슬롯
			public float coolTime = default(float); 		// 쿨타임값

			public int locationIdxSrc = default(int);				// 수정할 위치idx
			public string locationStrSrc = "Anywhere";			// 적용 위치

			public string Title()
			{
				return "유닛 쿨타임 조절";
			}
			public string Comment()
			{
				return "@ 위치에 있는 @ 플레이어 @ 유닛 @ 명 쿨타임을 @ 시킵니다.     마법슬롯  @ 쿨타임 @ ";
			}
			public UsemapEvent Copy()
			{
				return new ModifyUnitCoolTime
				{
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					modifyValue = this.modifyValue,

					magicSlot = this.magicSlot,
					coolTime = this.coolTime
				};
			}
			public void Action(BattleUseMap useMap)
			{
				// Order is player, unitKind, unitNum, locationIdxSrc, modifyValue, magicSlot,
				// coolTime.
				useMap.ModifyUnitCoolTime(player, unitKind, unitNum, locationIdxSrc, modifyValue, magicSlot, coolTime);
			}
		}


		/// <summary>
		/// Requests all of a player's stored values from the server. According to the editor text,
		/// they overwrite player variables 0 to 29, success sets that player's -10 death count to
		/// 1, and the call is costly enough to keep out of repeating triggers.
		/// </summary>
		[Serializable]
		public class GetServerValues : UsemapAction
		{						// 변수값 가져오기						// # GetServerValues
			public int player = default(int);

			public string Title()
			{
				return "변수값 가져오기 [ 서버 -> 플레이어 ]";
			}

			public string Comment()
			{
				return "@ 플레이어의 변수값 전체를 서버로부터 요청합니다.    ※요청된 변수값은 해당 플레이어변수 0~29 번째에 덮어 씌워집니다.     부하가 있으니 자주 호출하지 말것! [특히 반복절같은거 주의] 가져오는데 성공하면 해당 플레이어의 -10 데스카운트가 1이 됩니다.";
			}

			public UsemapEvent Copy()
			{
				return new GetServerValues
				{
					player = this.player
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Only the player index is sent; which variables are overwritten is fixed by
				// BattleUseMap.GetServerValues, not by this class.
				useMap.GetServerValues(player);
			}
		}

		/// <summary>
		/// Fetches one server slot into one player variable. According to the editor text,
		/// serverIdx is valid from 0 to 29, and nothing here enforces that range.
		/// </summary>
		[Serializable]
		public class GetServerValue : UsemapAction
		{                   // 변수값 가져오기						// # GetServerValue
			public int player = default(int);
			public int serverIdx = default(int);        // 서버에 저장되는 '번호'
			public int playerValueIdx = default(int);   // 받을 변수값

			public string Title()
			{
				return "변수값 가져오기 [ 서버 -> 플레이어 ] (특정값)";
			}

			public string Comment()
			{
				return "@ 플레이어의 서버 @ 번째 변수값을 @ 변수에 대입합니다.    ※서버는 0~29까지 지원됩니다!     부하가 있으니 자주 호출하지 말것! [특히 반복절같은거 주의] 가져오는데 성공하면 해당 플레이어의 -10 데스카운트가 1이 됩니다.";
			}

			public UsemapEvent Copy()
			{
				return new GetServerValue
				{
					player = this.player,
					serverIdx = this.serverIdx,
					playerValueIdx = this.playerValueIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// The server index comes before the destination variable index, matching the field
				// order.
				useMap.GetServerValue(this.player, this.serverIdx, this.playerValueIdx);
			}
		}


		/// <summary>
		/// Stores all of a player's variables 0 to 29 into server slots 0 to 29, according to the
		/// editor text. It carries the same warning about cost as GetServerValues.
		/// </summary>
		[Serializable]
		public class SetServerValues : UsemapAction
		{						// 변수값 저장							// # SetServerValues
			public int player = default(int);

			public string Title()
			{
				return "변수값 저장하기 [ 플레이어 -> 서버 ]";
			}

			public string Comment()
			{
				return "@ 플레이어의 변수값 전체를 서버에 저장합니다.    ※플레이어변수 0~29 번째 값을 서버 변수 0~29번째에 덮어 씌워집니다.     부하가 있으니 자주 호출하지 말것! [특히 반복절같은거 주의]";
			}

			public UsemapEvent Copy()
			{
				return new SetServerValues
				{
					player = this.player
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.SetServerValues(player);
			}
		}

		/// <summary>
		/// Stores one player variable into one server slot. The fields declare the variable index
		/// before the server index.
		/// </summary>
		[Serializable]
		public class SetServerValue : UsemapAction
		{					// 변수값 저장							// # SetServerValue
			public int player = default(int);
			public int playerValueIdx = default(int);   // 대입할 변수값
			public int serverIdx = default(int);        // 서버에 저장되는 '번호'

			public string Title()
			{
				return "변수값 저장하기 [ 플레이어 -> 서버 ] (특정값)";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 변수값을 서버의 @ 번째 변수에 저장 합니다.    ※서버는 0~29까지 지원됩니다! 부하가 있으니 자주 호출하지 말것! [특히 반복절같은거 주의] ";
			}

			public UsemapEvent Copy()
			{
				return new SetServerValue
				{
					player = this.player,
					playerValueIdx = this.playerValueIdx,
					serverIdx = this.serverIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// The call passes player, serverIdx, playerValueIdx, which reverses the field
				// order but gives the same argument shape as GetServerValue's call.
				useMap.SetServerValue(this.player, this.serverIdx, this.playerValueIdx);
			}
		}


		/// <summary>
		/// Places a map revealer that clears fog at a location. sight and time both default to 0,
		/// so they have to be set for a new revealer to show anything.
		/// </summary>
		[Serializable]
		public class MakeMapRevealer : UsemapAction
		{						// 리빌러 설치					// # MakeMapRevealer
			public int player = default(int);
			public int sight = default(int);
			public float time = default(float);
			public int locationIdxSrc = default(int);    // 설치할 위치idx
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "맵 리빌러 설치";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 안개를 @ 시야만큼 @ 초간 걷어내는 맵 리빌러를 설치합니다.";
			}

			public UsemapEvent Copy()
			{
				// Copies all five fields; sight and time are read from this instance even without
				// the this. qualifier.
				return new MakeMapRevealer
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					sight = sight,
					time = time,
					locationIdxSrc = this.locationIdxSrc
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, location index, sight, time. The label string is not passed.
				useMap.MakeMapRevealer(player, locationIdxSrc, sight, time);
			}
		}

		/// <summary>
		/// Removes a player's map revealer at a location index, with the same location pair as
		/// MakeMapRevealer.
		/// </summary>
		[Serializable]
		public class RemoveMapRevealer : UsemapAction
		{                   // 리빌러 제거					// # RemoveMapRevealer
			public int player = default(int);
			public int locationIdxSrc = default(int);    // 제거할 위치idx
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "맵 리빌러 제거";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 맵 리빌러를 제거합니다.";
			}

			public UsemapEvent Copy()
			{
				return new RemoveMapRevealer
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.RemoveMapRevealer(player, locationIdxSrc);
			}
		}


		/// <summary>
		/// 한명당 한마리만<br/>
		/// 지정한 idx 유닛을 선택합니다. 해당 유닛은 그 유저가 소유하고있어야합니다.
		/// </summary>
		[Serializable]
		public class TargetSelect : UsemapAction
		{						// 유닛 선택						// # TargetSelect
			/// <summary>
			/// Has no player field. According to the editor text and summary, only the acting
			/// player's own units can be selected, one unit per player.
			/// </summary>
			public int unitKind = default(int);
			public int locationIdxSrc = default(int);
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "유닛 선택";
			}

			public string Comment()
			{
				return "@ 지역의 @ 유닛을 선택한 상태로 만듭니다. 타인의 유닛은 선택할 수 없습니다.";
			}

			public UsemapEvent Copy()
			{
				return new TargetSelect
				{
					unitKind = this.unitKind,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Sends the unit kind before the location index.
				useMap.TargetSelect(unitKind, locationIdxSrc);
			}
		}


		/// <summary>
		/// ActionMiniMapRadarEvent를 대체할 구조체<br/>
		/// 보여줄 범위 = 미니맵준비에서 보여준 지역, 시간끝나면 자동 사라짐
		/// </summary>
		[Serializable]
		public class MinimapEffect : UsemapAction
		{                   // 미니맵 이펙트						// # MinimapEffect
			/// <summary>
			/// Plays a minimap effect at a location. effectName defaults to a fixed effect asset
			/// name and time to 5, which the editor text gives in seconds.
			/// </summary>
			public int player = default(int);         // WorldMgr.player
			public int locationIdxSrc = default(int);
			public string locationStrSrc = "Anywhere";
			public string effectName = "eff_ui_PvpMinimap_alarm01";
			public float time = 5;

			public string Title()
			{
				return "미니맵 이펙트";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역에 @ 미니맵 이펙트를 @ 초간 출력합니다";
			}

			public UsemapEvent Copy()
			{
				return new MinimapEffect
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					effectName = effectName,
					time = time
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, location index, effect name, time.
				useMap.MinimapEffect(player, locationIdxSrc, effectName, time);
			}
		}


		/// <summary>
		/// 유저가 유닛들에게, 유닛들이 유닛들에게 이용할 수 있게 제작됨<br/>
		/// 상점, 유닛들 등.
		/// </summary>
		[Serializable]
		public class ChangeMagic : UsemapAction
		{						// 유닛 마법 교체					// # ChangeMagic
			/// <summary>
			/// Replaces the magic in one slot of matching units. magicSlot picks the slot and
			/// magicKind the new magic, and both default to 0.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);    // 유닛 종류
			public int unitNum = default(int);            // 몇마리
			public int magicSlot = default(int);           // 몇번마법 슬롯인지
			public int magicKind = default(int);           // 어떤 마법인지
			public int locationIdxSrc = default(int);       //                          = 유닛, Attack가 아님
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "유닛 마법 교체";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역 @ 유닛 @ 명의 @ 번째 슬롯 마법을 @ 마법으로 교체합니다.";
			}

			public UsemapEvent Copy()
			{
				return new ChangeMagic
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					magicSlot = this.magicSlot,
					magicKind = this.magicKind
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, locationIdxSrc, unitKind, unitNum, magicSlot, magicKind. The
				// location moves ahead of the unit fields compared with the declarations.
				useMap.ChangeMagic(player, locationIdxSrc, unitKind, unitNum, magicSlot, magicKind);
			}
		}



		/// <summary>
		/// Shows mission text plus optional info text with up to two player-variable parameters.
		/// Action turns each unused parameter into index -1 before the call; according to the
		/// editor text, -1 as infoTextIdx hides the info text.
		/// </summary>
		[Serializable]
		public class DisplayMissionText : UsemapAction
		{					// 텍스트 출력 - 미션
			public int player = default(int);
			public int textIdx = default(int);
			public int infoTextIdx = default(int);
			/// <summary>
			/// eUseVal1 gates playerValueIdx1 and eUseVal2 gates playerValueIdx2. The flags
			/// themselves never reach BattleUseMap.
			/// </summary>
			public eUse eUseVal1;
			public int playerValueIdx1 = default(int);  // 텍스트에 사용된 개인변수 위치
			public eUse eUseVal2;
			public int playerValueIdx2 = default(int);  // 텍스트에 사용된 개인변수 위치

			public string Title()
			{
				return "텍스트 출력 - 미션";
			}

			public string Comment()
			{
				return "@ 플레이어에게 미션텍스트 @ 와 보조 테스트 @ 를 보여줍니다. [ 변수1 @ @ ] [ 변수2 @ @ ] [텍스트 키값, 보조 텍스트에 -1 입력시 보조 텍스트는 미출력]";
			}

			public UsemapEvent Copy()
			{
				return new DisplayMissionText
				{
					player = this.player,
					textIdx = this.textIdx,
					infoTextIdx = this.infoTextIdx,
					eUseVal1 = this.eUseVal1,
					playerValueIdx1 = this.playerValueIdx1,
					eUseVal2 = this.eUseVal2,
					playerValueIdx2 = this.playerValueIdx2
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Example: eUseVal1 = UnUse with playerValueIdx1 = 5 sends -1. The assignment
				// writes the field itself, so the -1 stays on this instance and in later Copy
				// results even if the flag is set back to Use.
				if (eUseVal1 == eUse.UnUse)
					playerValueIdx1 = -1;
				if (eUseVal2 == eUse.UnUse)
					playerValueIdx2 = -1;
				// Only the two indices are sent, so BattleUseMap sees -1 as the sole signal that a
				// parameter is unused.
				useMap.DisplayMissionText(player, textIdx, infoTextIdx, playerValueIdx1, playerValueIdx2);
			}
		}


		/// <summary>
		/// 기존 미션텍스트를 숨깁니다.
		/// </summary>
		[Serializable]
		public class HideMissionText : UsemapAction
		{						// 텍스트 감추기 - 미션					// # HideMissionText    
			/// <summary>
			/// type takes 0 for a plain hide and 1 for a hide with a completion effect, according
			/// to the editor text. Both fields go to HideMissionText in declaration order.
			/// </summary>
			public int player = default(int);
			public int type = default(int);
			public string Title()
			{
				return "텍스트 감추기 - 미션";
			}

			public string Comment()
			{
				return "@ 플레이어의 미션 텍스트를 @ 방식으로 감춥니다.\r0:그냥 사라지기 1:완료 이펙트로 사라지기";
			}

			public UsemapEvent Copy()
			{
				return new HideMissionText
				{
					player = this.player,
					type = this.type
				};
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.HideMissionText(this.player, this.type);
			}
		}


		[Serializable]
		public class ShowArrowPoint : UsemapAction
		{					// 화살표 보여주기					// # ShowArrowPoint
			/// <summary>
			/// Shows a directional arrow at a location. direction defaults to 0 and size to 10.
			/// </summary>
			public int player = default(int);
			public float direction = default(float);    // 방향
			public int locationIdxSrc = default(int);    // 위치idx
			public string locationStrSrc = "Anywhere";
			public float size = 10.0f;				// 크기

			public string Title()
			{
				return "화살표 보여주기";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역에 @ 방향을 가진 @ 크기의 화살표를 보여준다";
			}

			public UsemapEvent Copy()
			{
				return new ShowArrowPoint
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					direction = this.direction,
					size = this.size
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, location index, direction, size.
				useMap.ShowArrowPoint(player, locationIdxSrc, direction, size);
			}
		}


		[Serializable]
		public class HideArrowPoint : UsemapAction
		{						// 화살표 감추기						// # HideArrowPoint
			/// <summary>
			/// Removes a player's arrows. According to the editor text, "Anywhere" removes all
			/// arrows, and removal applies to arrows bound to the location, not to arrows that
			/// merely lie inside its area.
			/// </summary>
			public int player = default(int);
			public int locationIdxSrc = default(int);    // 제거할 위치idx
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "화살표 감추기";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 화살표를 없앱니다.\r\rAnyWhere일 경우 전부 제거\r\r*범위 안의 화살표가 아닌 해당 로케이션에 물려있는 화살표를 제거합니다.";
			}

			public UsemapEvent Copy()
			{
				return new HideArrowPoint
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Only the location index is sent, so the "Anywhere" case depends on the index
				// stored alongside that label.
				useMap.HideArrowPoint(player, locationIdxSrc);
			}
		}


		[Serializable]
		public class ShowAttackRange : UsemapAction
		{					// 사정거리  보여주기				// # ShowAttackRange (시아 강화)
			/// <summary>
			/// Lets a player see the attack range of matching units at a location.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);		// 유닛 종류
			public int locationIdxSrc = default(int);		// 위치idx
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "사정거리(화각) 보여주기";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 @ 유닛의 사정거리를 해당 플레이어가 볼 수 있게 합니다.";
			}

			public UsemapEvent Copy()
			{
				return new ShowAttackRange
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					unitKind = this.unitKind
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, location index, unit kind, matching HideAttackRange so the two
				// can be paired.
				useMap.ShowAttackRange(player, locationIdxSrc, unitKind);
			}
		}


		/// <summary>
		/// 사정거리 발동 시 어떤 플레이어가 봤었는지 정보값은 ShowAttackRange시 소멸됨, FOG와 별개
		/// </summary>
		[Serializable]
		public class HideAttackRange : UsemapAction
		{               // 사정거리  감추기						// # HideAttackRange
			/// <summary>
			/// Turns off the range display that ShowAttackRange turned on. According to the
			/// summary, the record of who saw it is reset on ShowAttackRange and is separate from
			/// fog.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);		// 유닛 종류
			public int locationIdxSrc = default(int);			// 제거할 위치idx
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "사정거리(화각) 감추기";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 @ 유닛의 사정거리 표시를 끕니다";
			}

			public UsemapEvent Copy()
			{
				return new HideAttackRange
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					unitKind = this.unitKind
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Uses the same argument order as ShowAttackRange.
				useMap.HideAttackRange(player, locationIdxSrc, unitKind);
			}
		}


		[Serializable]
		public class ModifyAmmount : UsemapAction
		{					// 자원 설정						// # ModifyAmmount
			/// <summary>
			/// Changes a player's resource amount by ammountNum using modifyValue.
			/// </summary>
			public int player = default(int);             // 0: 플레이어 1~8 지정
			public int ammountNum = default(int);              // 자원량
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "자원 설정";
			}

			public string Comment()
			{
				return "@ 플레이어의 자원을 @ 만큼 @ 합니다";
			}

			public UsemapEvent Copy()
			{
				return new ModifyAmmount
				{
					player = this.player,
					ammountNum = this.ammountNum,
					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, amount, operation, matching the declarations.
				useMap.ModifyAmmount(player, ammountNum, modifyValue);
			}
		}

		[Serializable]
		public class ModifyAmmountPlayerValue : UsemapAction
		{             // 자원 설정 - 개인변수					// # ModifyAmmountPlayerValue
			/// <summary>
			/// Changes playerDst's resources by the amount in playerSrc's variable playerValueIdx.
			/// </summary>
			public int playerSrc = default(int);
			public int playerValueIdx = default(int);   // idx는 0~29값까지만 사용하도록
			public int playerDst = default(int);
			public eModifyValue modifyValue = default(eModifyValue);

			public string Title()
			{
				return "자원 설정 - 개인변수";
			}

			public string Comment()
			{
				return "@ 플레이어의 @ 변수만큼 @ 플레이어의 자원을 @ 합니다";
			}

			public UsemapEvent Copy()
			{
				return new ModifyAmmountPlayerValue
				{
					playerSrc = this.playerSrc,
					playerDst = this.playerDst,
					playerValueIdx = this.playerValueIdx,
					modifyValue = this.modifyValue
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// The call passes playerSrc, playerDst, playerValueIdx, so the variable index
				// moves after the destination player compared with the field order.
				useMap.ModifyAmmountPlayerValue(playerSrc, playerDst, playerValueIdx, modifyValue);
			}
		}


		[Serializable]
		public class GiveUnitToPlayer : UsemapAction
		{					// 유닛 플레이어 교체				// # GiveUnitToPlayer
			/// <summary>
			/// Transfers unitNum matching units from playerSrc to playerDst. According to the
			/// editor text, the receiver must be a single player, not a group or all players, and
			/// nothing in this class checks that.
			/// </summary>
			public int playerSrc = default(int);          // originalown, 원래 플레이어번호
			public int locationIdxSrc = default(int);       // 유닛 위치
			public string locationStrSrc = "Anywhere";
			public int unitKind = default(int);        // 유닛 종류
			public int unitNum = default(int);                // 유닛 개체수(손실방지 때문에 필요)
			public int playerDst = default(int);              // newOwner, 변경될 플레이어번호


			public string Title()
			{
				return "유닛 플레이어 교체";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 @ 유닛을 @ 만큼 @ 플레이어에게 넘깁니다.    * 유닛을 받을 플레이어는 그룹이나 전체 플레이어가 되어선 안됩니다.";
			}

			public UsemapEvent Copy()
			{
				return new GiveUnitToPlayer
				{
					playerSrc = this.playerSrc,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					playerDst = this.playerDst
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is source player, location index, unit kind, count, destination player.
				useMap.GiveUnitToPlayer(playerSrc, locationIdxSrc, unitKind, unitNum, playerDst);
			}
		}


		[Serializable]
		public class SetPvpFarm : UsemapAction
		{						// PVP_FARM 수정					// # SetPvpFarm
			/// <summary>
			/// Updates a player's PvP farm settings. All three values start at -1, and according to
			/// the editor text negatives are not applied, so only the values that have been set
			/// take effect.
			/// </summary>
			public int player = default(int);
			public int maxCapacity = -1;  // 음수로 된 항목은 반영하지 않습니다.
			public int getGold = -1;
			public float goldTime = -1;

			public string Title()
			{
				return "PVP_FARM 수정";
			}

			public string Comment()
			{
				return "@ 플레이어의 PvP_Farm 내용을 @ 최대인구수 @ 자원 수확량 @ 자원 캐는 시간으로 적용시킵니다. 음수 값은 반영하지 않습니다.";
			}

			public UsemapEvent Copy()
			{
				return new SetPvpFarm
				{
					player = this.player,
					maxCapacity = this.maxCapacity,
					getGold = this.getGold,
					goldTime = this.goldTime
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Sends maximum capacity, gold yield and gold time in declaration order. goldTime
				// is a float while the other two are ints.
				useMap.SetPvpFarm(this.player, this.maxCapacity, this.getGold, this.goldTime);
			}
		}

		[Serializable]
		public class CameraUnitTracking : UsemapAction
		{                   // 유닛 카메라 추적						// # CameraUnitTracking
			/// <summary>
			/// Attaches a player's camera to matching units at a location.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);			// 유닛종
			public int locationIdxSrc = default(int);			// 위치
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "유닛 카메라 추적";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 @ 유닛에게 카메라를 붙입니다.";
			}

			public UsemapEvent Copy()
			{
				return new CameraUnitTracking
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					locationIdxSrc = this.locationIdxSrc,
					unitKind = this.unitKind
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Calls SetCameraUnitTracking with player, location index, unit kind.
				useMap.SetCameraUnitTracking(player, locationIdxSrc, unitKind);
			}
		}

		[Serializable]
		public class CameraUnitTrackingOff : UsemapAction
		{                   // 유닛 카메라 추적 종료					// # CameraUnitTrackingOff
			/// <summary>
			/// Has no parameters. It calls SetCameraUnitTrackingOff without a player, unlike
			/// CameraUnitTracking, which takes one.
			/// </summary>
			public string Title()
			{
				return "유닛 카메라 추적 종료";
			}

			public string Comment()
			{
				return "유닛에게 붙어있던 카메라를 땝니다";
			}

			public UsemapEvent Copy()
			{
				var a = new CameraUnitTrackingOff();
				return a;
			}

			public void Action(BattleUseMap useMap)
			{
				useMap.SetCameraUnitTrackingOff();
			}
		}


		/// <summary>
		/// 유닛 사망수, 데스카운트 증감하는데 사용
		/// </summary>
		[Serializable]
		public class SetKillCount : UsemapAction
		{                   // 카운트 조절 (죽인 마리 수)			// # SetKillCount
			/// <summary>
			/// Adjusts how many units of a kind a player has killed. modify starts as
			/// eModifyValue.set, so by default the count is replaced rather than changed.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);
			public int unitNum = default(int);
			public eModifyValue modify = eModifyValue.set;

			public string Title()
			{
				return "카운트 조절 - 킬";
			}

			public string Comment()
			{
				return "@ 플레이가 @ 유닛을 죽인 횟수를 @ 만큼 @ 합니다";
			}

			public UsemapEvent Copy()
			{
				return new SetKillCount
				{
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					modify = this.modify
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, unit kind, amount, operation.
				useMap.SetKillCount(player, unitKind, unitNum, modify);
			}
		}

		[Serializable]
		public class SetDeathCount : UsemapAction
		{                   // 카운트 조절					// # SetDeathCount
			/// <summary>
			/// Death-count counterpart of SetKillCount, with the same fields, defaults and argument
			/// order.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);				// 유닛 종류
			public int unitNum = default(int);					// 유닛 개체수
			public eModifyValue modify = eModifyValue.set;

			public string Title()
			{
				return "카운트 조절 - 데스";
			}

			public string Comment()
			{
				return "@ 플레이의 @ 유닛이 죽은 횟수를 @ 만큼 @ 합니다";
			}

			public UsemapEvent Copy()
			{
				return new SetDeathCount
				{
					player = this.player,
					unitKind = this.unitKind,
					unitNum = this.unitNum,
					modify = this.modify
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Calls SetDeathCount with the same shape as the kill-count call.
				useMap.SetDeathCount(player, unitKind, unitNum, modify);
			}
		}


		[Serializable]
		public class SetMapGridData : UsemapAction
		{					// 지형 속성 변경					// # SetMapGridData
			/// <summary>
			/// Changes terrain grid properties at a location. Each of the three properties defaults
			/// to -1, which the field comments mark as not applied, so one action can change a
			/// single property.
			/// </summary>
			public int locationIdxSrc = default(int);			    // 로케이션
			public string locationStrSrc = "Anywhere";
			public int navigable = -1;					// 이동가능여부, 0(불가) 1(가능), 음수로 된 항목은 적용 안함
			/// <summary>
			/// A float, so its skip sentinel is -1.0f; the two int properties use -1.
			/// </summary>
			public float height = -1.0f;					// 지형 높이, 음수로 된 항목은 적용 안함
			public int bitFlag = -1;					// 지형 비트 속성값, 음수로 된 항목은 적용 안함

			public string Title()
			{
				return "지형 속성 변경";
			}

			public string Comment()
			{
				return "@ 지역의 맵 속성값을 설정합니다. [ @ 이동가능(0:불가1:가능),  @ 높이 @ 속성 ]  *음수로 된 항목은 적용되지 않습니다. ";
			}

			public UsemapEvent Copy()
			{
				return new SetMapGridData
				{
					locationIdxSrc = this.locationIdxSrc,
					locationStrSrc = locationStrSrc,
					navigable = this.navigable,
					height = this.height,
					bitFlag = this.bitFlag
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is location index, navigable, height, bitFlag.
				useMap.SetMapGridData(locationIdxSrc, navigable, height, bitFlag);
			}
		}


		[Serializable]
		public class PlaySound : UsemapAction
		{						// 사운드 재생					// # PlaySound
			/// <summary>
			/// Plays a named sound of a given eSoundType to a player. fileName defaults to empty
			/// and is forwarded unchecked.
			/// </summary>
			public int player = default(int);
			public eSoundType soundType = default(eSoundType);
			public string fileName = string.Empty;

			public string Title()
			{
				return "사운드 재생";
			}

			public string Comment()
			{
				return "@ 플레이어에게 @ 타입의 @ 사운드를 재생시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new PlaySound
				{
					player = this.player,
					soundType = this.soundType,
					fileName = this.fileName
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, sound type, file name.
				useMap.PlaySound(player, soundType, fileName);
			}
		}


		[Serializable]
		public class UnitNumToPlayerValue : UsemapAction
		{              // 변수값 조정				// # ModifyValue
			/// <summary>
			/// Counts playerSrc's units of unitKind at a location and applies that count to
			/// playerDst's variable valueIdx through modifyValue.
			/// </summary>
			public int playerSrc = default(int);
			public int unitKind = default(int);
			public int playerDst = default(int);
			public int valueIdx = default(int);                // 수정될 플레이어 변수
			public eModifyValue modifyValue = default(eModifyValue);
			public int locationIdx = default(int);      // 계산하는 지역
			public string locationStrSrc = "Anywhere";

			public string Title()
			{
				return "변수값 조정 [유닛개수->플레이어]";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 @ 유닛종류의 수 만큼 @ 플레이어의 @ 변수에 @ 시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new UnitNumToPlayerValue
				{
					playerSrc = this.playerSrc,
					locationStrSrc = locationStrSrc,
					unitKind = this.unitKind,
					playerDst = this.playerDst,

					valueIdx = this.valueIdx,
					modifyValue = this.modifyValue,

					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// The location index comes second, between playerSrc and unitKind, although it is
				// declared near the end.
				useMap.UnitNumToPlayerValue(playerSrc, locationIdx, unitKind, playerDst, valueIdx, modifyValue);
			}
		}


		[Serializable]
		public class SetBuildingMakeUnitLevel : UsemapAction
		{            // 생성유닛레벨 조정			// # SetBuildingMakeUnitLevel
			/// <summary>
			/// Sets the level at which a building kind produces a unit kind. According to the
			/// editor text, a higher upgrade level overrides the value set here.
			/// </summary>
			public int player = default(int);
			public int buildingKind = default(int);        // 건물 종류
			public int unitKind = default(int);            // 유닛 종류
			public int unitLevel = default(int);           // 유닛 레벨
			public int locationIdx = default(int);          // 위치
			public string locationStr = "Anywhere";

			public string Title()
			{
				return "건물이 생산한 유닛의 레벨 조정";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역의 @ 건물의 @ 유닛의 생산시 레벨을 @ 로 만듭니다.  *[강화 레벨이 설정한 유닛레벨 보다 높은경우 강화레벨을 따라갑니다.]";
			}

			public UsemapEvent Copy()
			{
				return new SetBuildingMakeUnitLevel
				{
					player = this.player,
					locationStr = locationStr,
					buildingKind = this.buildingKind,
					unitKind = this.unitKind,
					unitLevel = this.unitLevel,
					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, location index, building kind, unit kind, level.
				useMap.SetBuildingMakeUnitLevel(player, locationIdx, buildingKind, unitKind, unitLevel);
			}
		}


		/// <summary>
		/// 미니맵핑 반복절을 on/off 된값에 따라 키고 끌수있도록 구현
		/// </summary>
		[Serializable]
		public class SmartPingAction : UsemapAction
		{						// CPU 스마트핑 반응					// # SmartPingAction
			/// <summary>
			/// Turns a CPU player's smart-ping reaction on or off through the eUse flag.
			/// </summary>
			public int player = default(int);						// 플레이어 idx
			public eUse useSmartPing = default(eUse);			// CPU 스마트핑 반응 여부

			public string Title()
			{
				return "CPU 스마트핑 반응";
			}

			public string Comment()
			{
				return "@ 플레이어(CPU)가 스마트핑 반응을 @ 합니다.";
			}

			public UsemapEvent Copy()
			{
				return new SmartPingAction
				{
					player = this.player,
					useSmartPing = this.useSmartPing
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Calls SetCpuSmartPingAction with the player first and the flag second.
				useMap.SetCpuSmartPingAction(player, useSmartPing);
			}
		}

		[Serializable]
		public class SetUnitInvisible : UsemapAction
		{           // 유닛을 타겟팅 불가능으로 만든다.    		// # SetUnitInvisible
			/// <summary>
			/// Switches the state named in its title on or off for matching units through the
			/// useInvisible flag.
			/// </summary>
			public int player = default(int);				// 플레이어 idx
			public int unitKind = default(int);		        // 유닛종류
			public eUse useInvisible = default(eUse);	    // 무적 여부
			public int locationIdx = default(int);			// 위치
			public string locationStr = "Anywhere";

			public string Title()
			{
				return "유닛 무적";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역 @ 유닛들의 무적상태를 @ 합니다.";
			}

			public UsemapEvent Copy()
			{
				return new SetUnitInvisible
				{
					player = this.player,
					locationStr = locationStr,
					unitKind = this.unitKind,
					useInvisible = this.useInvisible,
					locationIdx = this.locationIdx
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, location index, unit kind, flag.
				useMap.SetUnitInvisible(player, locationIdx, unitKind, useInvisible);
			}
		}

		[Serializable]
		public class SetCountDownTimer : UsemapAction
		{               // 남은 시간 조정
			/// <summary>
			/// Changes the countdown shown to a player by timer seconds through modifyType.
			/// According to the editor text, a negative value turns the timer off.
			/// </summary>
			public int player = default(int);
			public int timer = default(int);
			public eModifyValue modifyType = default(eModifyValue);

			public string Title()
			{
				return "텍스트 출력 - 남은 시간";
			}

			public string Comment()
			{
				return "@ 플레이어에게 남은 시간을 @ 만큼(초단위) @ 합니다. [음수를 입력하면 타이머를 끌 수 있습니다.]";
			}

			public UsemapEvent Copy()
			{
				return new SetCountDownTimer
				{
					player = this.player,
					timer = this.timer,
					modifyType = this.modifyType
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Forwards the three values in declaration order.
				useMap.SetCountDownTimer(player, timer, modifyType);
			}
		}


		/// <summary>
		/// 발동되지 않은 캐스팅중인 마법이라도, idx값으로 사용 (쿨타임 넘었는지 체크 -> TARGET의 Sound값을 체크해야함으로 마법UI불가피)<br/>
		/// 사용될 타겟 세팅의 id값이나 특정지역을 넣지 않으면 -> magic의 idx에 설정된 값을 사용
		/// </summary>
		[Serializable]
		public class UseMagic : UsemapAction
		{						// 유닛 마법 사용						// # UseMagic
			/// <summary>
			/// Makes matching units at the source location cast the magic in magicSlot at the
			/// destination location. According to the summary, the magic's own target setting is
			/// used when no target is given.
			/// </summary>
			public int player = default(int);
			public int unitKind = default(int);				// 유닛종류
			public int magicSlot = default(int);			// 몇번째 슬롯인지
			public int locationIdxSrc = default(int);			// 유닛들의 위치
			public int locationIdxDst = default(int);             // 사용할 위치 (전체 사용)
			public string locationStrSrc = "Anywhere";
			public string locationStrDst = "Anywhere";

			public string Title()
			{
				return "유닛 마법 사용";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역 @ 유닛들을 @ 지역에 @ 번째(슬롯) 마법을 사용하도록 시킵니다.";
			}

			public UsemapEvent Copy()
			{
				return new UseMagic
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					unitKind = this.unitKind,
					locationStrDst = locationStrDst,

					magicSlot = this.magicSlot,
					locationIdxSrc = this.locationIdxSrc,
					locationIdxDst = this.locationIdxDst
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, source index, unit kind, destination index, slot. The slot goes
				// last although it is declared third.
				useMap.UseMagic(player, locationIdxSrc, unitKind, locationIdxDst, magicSlot);
			}
		}

		/// <summary>
		/// 플레이어는 제외하고, 같은 종류의 유닛이 랜덤으로 특정 위치 내에서 움직이도록 코드가 작성되있습니다.
		/// </summary>
		[Serializable]
		public class JunkYardDog : UsemapAction
		{						// 유닛 이동(랜덤이동)				// # JunkYardDog
			/// <summary>
			/// Makes matching units wander randomly inside the destination location. player has no
			/// initializer, so it starts at 0, and the wander interval defaults to between 3 and 6.
			/// </summary>
			public int player;
			public int locationIdxSrc = default(int);       // 유닛 위치
			public string locationStrSrc = "Anywhere";
			public int unitKind = default(int);        // 유닛 종류
			public int locationIdxDst = default(int);       // 유닛 랜덤으로 움직일 위치
			public string locationStrDst = "Anywhere";
			/// <summary>
			/// Neither bound is checked or reordered here, so a minimum above the maximum is
			/// forwarded as entered.
			/// </summary>
			public float intervalTimeMin = 3f;          // 움직이는 최소 시간
			public float intervalTimeMax = 6f;          // 움직이는 최대 시간

			public string Title()
			{
				return "유닛 이동 - 랜덤이동";
			}

			public string Comment()
			{
				return "@ 플레이어 @ 지역 @ 유닛들이 @ 지역안에서 @ ~ @ 초간격으로 돌아다닙니다.";
			}

			public UsemapEvent Copy()
			{
				return new JunkYardDog
				{
					player = this.player,
					locationStrSrc = locationStrSrc,
					unitKind = this.unitKind,
					locationStrDst = locationStrDst,
					intervalTimeMin = this.intervalTimeMin,
					intervalTimeMax = this.intervalTimeMax,
					locationIdxSrc = this.locationIdxSrc,
					locationIdxDst = this.locationIdxDst
				};
			}

			public void Action(BattleUseMap useMap)
			{
				// Order is player, source index, unit kind, destination index, minimum interval,
				// maximum interval.
				useMap.JunkYardDog(player, locationIdxSrc, unitKind, locationIdxDst, intervalTimeMin, intervalTimeMax);
			}
		}
	}
}
