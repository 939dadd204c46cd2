using UnityEngine;
using NavMeshPlus.Plugin;
using PROTOCOL;
using PROTOCOL.GAME;

namespace Simulator
{
public partial class BattleUnit
{
	/// <summary>
	/// Battle states a unit moves through; Dead, Remove and ReserveDestroy are end states separate
	/// from EndBattle, which marks the match ending.
	/// </summary>
	public enum eState
	{
		Buildup,		//생성중
		Idle,     		//대기
		Move,     		//이동
		Attack,			//공격
		AttackMove,		//공격이동
		Casting,  		//시전
		Remove,			//제거
		Dead,     		//사망
		ReserveDestroy, //부서지는 중
		EndBattle,   	//전투 종료
	} // 전투 상태

	// 공격 가능 여부 체크 결과
	public enum eCanAttackResult : int
	{
		SUCCESS,
		FAIL,
		FAIL_FOG,		// 안개에 가림
		FAIL_HEIGHT,	// 하이트 맵이 높이가 달라 지형 옆이 비인지 봐서 공격 못할수도있다.
		FAIL_WALL,		// 성벽으로인해 공격 못함
		FAIL_Range,		// 공격 사거리가 안되고
		FAIL_SHORTRANGE,//  최소 사거리가 안되어
		FAIL_ANGLE,		// 공격 각도가 안되고
		FAIL_BATTLEPRIORITY,
	}

	/// <summary>
	/// Predicate run on each grid cell around a unit.
	/// </summary>
	private delegate bool surroundFunctor(GridCell _cell);

	public delegate void ATTACKACTION(BattleUnit _target);

	public delegate void BulletRemoveCallBack(BattleBullet bullet);

	//그리드 상태 체크 delegate
	private delegate bool GRIDCHECK(Point makePnt);

	//각도에 위치를 구하기 위한 delegate
	private delegate Vector3 calcAnglePosition(float angle, float xRate = 1, float yRate = 1);
}
}
