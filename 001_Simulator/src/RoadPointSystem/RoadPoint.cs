/*
 * Holds a road-point graph and finds routes over it. RoadPoints owns the point list and keeps each
 * point's linkNode and linkWeight lists parallel by index. LinkToIndex and IndexToLink convert
 * between object links and list positions around saving and loading. RoadPoints also keeps
 * per-team power scores near positions. RoadPointMain gets a graph from the scene, a grid-map
 * cache or a JSON file, and renumbers it in InitRoadPoint. Its SearchPath snaps both ends to
 * nearby points, runs DijkstraSearch over the links and can simplify and subdivide the result.
 */
namespace RoadPointSystem
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// One point of the road graph: its position and flags, its links (linkNode at run time,
	/// linkIndex when saved, linkWeight the distance of each) and a power score per team.
	/// </summary>
	[Serializable]
	public class RoadPoint
	{
		/// <summary>
		/// Two points are linked by MakeRP(pos, flag, dist) only when their masks share a bit, and
		/// DijkstraSearch leaves a point only when its mask shares a bit with the requested mask.
		/// </summary>
		public int bitFlag;
		public Vector3 position;
		/// <summary>
		/// Position in RoadPoints.points, set by InitRoadPoint and LinkToIndex and used to index
		/// DijkstraSearch's arrays; it goes stale after points are added or removed until one of
		/// those runs.
		/// </summary>
		public int nodeIndex;
		public List<int> linkIndex = new List<int>();
		/// <summary>
		/// At run time it has the same length and order as linkNode, each entry being the distance
		/// to the matching linked point; it is recomputed whenever links are rebuilt.
		/// </summary>
		public List<float> linkWeight = new List<float>();

		/// <summary>
		/// Not saved, so after Clone it is empty, and after JSON loading it may be null, until
		/// IndexToLink rebuilds it from linkIndex.
		/// </summary>
		[NonSerialized][fastJSON.JsonIgnore]
		public List<RoadPoint> linkNode = new List<RoadPoint>();

		/// <summary>
		/// One entry per team, sized by RoadPoints.SetPowerScoreTeamCnt; while it has zero length,
		/// GetPowerScore returns -1.
		/// </summary>
		[NonSerialized][fastJSON.JsonIgnore]
		public int[] powerScore = new int[0];

		public RoadPoint()
		{
		}

		public RoadPoint(int bitFlag, Vector3 position)
		{
			this.bitFlag = bitFlag;
			this.position = position;
		}
	}

	[Serializable]
	public class RoadPoints
	{
		/// <summary>
		/// Radius used both to pick the point in GetPowerScore and to choose which points
		/// AddPowerScore and SetPowerScore touch.
		/// </summary>
		[NonSerialized][fastJSON.JsonIgnore]
		private const float	GET_RP_MAX_DIST = 30.0f;	// 점수를 적용받는 최대 최소 거리

		[SerializeField]
		public List<RoadPoint> points = new List<RoadPoint>();

		/// <summary>
		/// Stays -1 until SetPowerScoreTeamCnt runs, so AddPowerScore and SetPowerScore reject
		/// every team number before that.
		/// </summary>
		[NonSerialized][fastJSON.JsonIgnore]
		public int	powerScoreTeamCnt = -1;

		public List<RoadPoint> GetPoints()
		{
			return points;
		}

		/// <summary>
		/// Copies positions, flags, indices and weights into new RoadPoint objects but not linkNode
		/// or powerScore. The copy therefore needs IndexToLink, as InitRoadPoint does, before
		/// searching, and SetPowerScoreTeamCnt before scores work.
		/// </summary>
		public void Clone( RoadPoints _rpCpy )
		{
			points.Clear();

			for (int i = 0; i < _rpCpy.points.Count; ++i) {
				RoadPoint	rpCpy = _rpCpy.points[i];

				RoadPoint rp = new RoadPoint( rpCpy.bitFlag, rpCpy.position ); 
				
				rp.nodeIndex = rpCpy.nodeIndex;

				for (int j = 0; j < rpCpy.linkIndex.Count; ++j) {
					rp.linkIndex.Add( rpCpy.linkIndex[j] );
				}

				for (int j = 0; j < rpCpy.linkWeight.Count; ++j) {
					rp.linkWeight.Add( rpCpy.linkWeight[j] );
				}

				points.Add( rp );
			}
		}

		/// <summary>
		/// Linear scan for the closest point strictly under maxDist. A point exactly at maxDist is
		/// not returned, ties keep the earlier point, and the result is null when nothing is in
		/// range or the list is empty.
		/// </summary>
		public RoadPoint GetNearRP( Vector3 pos, float maxDist )
		{
			float	min = maxDist;
			RoadPoint	rp = null;

			for (int i = 0; i < points.Count; ++i) {
				float	dist = NkUtil.Distance2DFromVec3( pos, points[i].position );

				if (dist < min) {
					rp = points[i];
					min = dist;
				}
			}

			return rp;
		}

		public RoadPoint GetNearRP( Vector3 pos1, Vector3 pos2, float maxDist )
		{
			float	min = maxDist;
			RoadPoint	rp = null;

			for (int i = 0; i < points.Count; ++i) {
				float	dist1 = NkUtil.Distance2DFromVec3( pos1, points[i].position );
				float	dist2 = NkUtil.Distance2DFromVec3( pos2, points[i].position );

				// Distance to pos2 counts half, which favours points toward pos2: a point 10 from
				// pos1 and 40 from pos2 scores 10 + 20 = 30, and that must beat maxDist and the
				// best so far.
				float	dist = dist1 + dist2*0.5f;

				if (dist < min) {
					rp = points[i];
					min = dist;
				}
			}

			return rp;
		}

		public void MakeRP( Vector3 _position, int _bitFlag )
		{
			RoadPoint rp = new RoadPoint( _bitFlag, _position ); 
			points.Add( rp );
		}

		/// <summary>
		/// Links the new point both ways to every existing point within linkDistance (inclusive)
		/// whose flag shares a bit with it, so flags 1 and 3 link but 1 and 2 do not. Only linkNode
		/// and linkWeight are filled, so LinkToIndex must run before saving.
		/// </summary>
		public void MakeRP( Vector3 _position, int _bitFlag, float linkDistance )
		{
			RoadPoint rp = new RoadPoint( _bitFlag, _position );

			for (int i = 0; i < points.Count; i++) {
				RoadPoint rp1 = points[i];

				if ((rp1.bitFlag & rp.bitFlag) == 0)	continue;

				float distance = NkUtil.Distance2DFromVec3( rp1.position, rp.position );

				if (distance <= linkDistance) {
					rp.linkNode.Add( rp1 );
					rp.linkWeight.Add( distance );

					rp1.linkNode.Add( rp );
					rp1.linkWeight.Add( distance );
				}
			}

			points.Add( rp );
		}

		/// <summary>
		/// Removes the first link back to point from each neighbour, removing the same index from
		/// linkWeight to keep them in step. It then drops point from the list, and later points
		/// shift down, so their nodeIndex is stale until renumbered.
		/// </summary>
		public void DeleteRP( RoadPoint point )
		{
			// 타원 노드 링크 정보 삭제.
			for (int i = 0; i < point.linkNode.Count; i++) {
				RoadPoint temp = point.linkNode[ i ];

				int j = 0;
				for (j = 0; j < temp.linkNode.Count; j++) {
					if (temp.linkNode[ j ] == point) {
						break;
					}
				}

				if (j < temp.linkNode.Count) {
					temp.linkNode.RemoveAt( j );
					temp.linkWeight.RemoveAt( j );
				}
			}

			// 포인트 삭제
			points.Remove( point );
		}

		public void DeleteRP( Vector3 startPos, Vector3 endPos )
		{
			// Orders the corners so either diagonal of the rectangle works; only x and z are
			// compared.
			float startX = startPos.x < endPos.x ? startPos.x : endPos.x;
			float endX	 = startPos.x > endPos.x ? startPos.x : endPos.x;
			float startZ = startPos.z < endPos.z ? startPos.z : endPos.z;
			float endZ	 = startPos.z > endPos.z ? startPos.z : endPos.z;


			for (int i = 0; i < points.Count; i++) {
				RoadPoint	rp	= points[ i ];

				float x = rp.position.x;
				float z = rp.position.z;

				// Strict comparisons keep points lying exactly on the rectangle's edge.
				if (startX < x && x < endX &&
					startZ < z && z < endZ ) {
					DeleteRP( rp );
					// Index i was just removed, so the next point has moved into i and must be
					// checked.
					--i;
				}
			}
		}

		/// <summary>
		/// There is no check for an existing edge, so calling this twice gives two entries on each
		/// side.
		/// </summary>
		public void MakeEdge( RoadPoint rp1, RoadPoint rp2 )
		{
			float distance = NkUtil.Distance2DFromVec3( rp1.position, rp2.position );
			rp1.linkNode.Add( rp2 );
			rp1.linkWeight.Add( distance );
			rp2.linkNode.Add( rp1 );
			rp2.linkWeight.Add( distance );
		}

		public void DeleteEdge( Vector3 startPos, Vector3 endPos )
		{
			// y값은 제외
			Vector2 vec1 = new Vector2( startPos.x, startPos.z );
			Vector2 vec2 = new Vector2( endPos.x, endPos.z );

			for (int i = 0; i < points.Count - 1; i++) {
				RoadPoint rp1= points[ i ];

				// 엣지를 돌면서.
				for (int j = 0; j < rp1.linkNode.Count; j++) {
					RoadPoint rp2 = rp1.linkNode[ j ];

					Vector2 compVec1 = new Vector2( rp1.position.x, rp1.position.z );
					Vector2 compVec2 = new Vector2( rp2.position.x, rp2.position.z );

					// 엣지가 만나면.
					if (IsIntersection( vec1, vec2, compVec1, compVec2 ) == true) {
						// The reverse link in rp2 goes first, then this side, so the edge is not
						// met again when rp2 is scanned; --j then stays on the entry that moved
						// into j.
						int k = 0;
						for (k = 0; k < rp2.linkNode.Count; k++) {
							if (rp2.linkNode[ k ] == rp1) {
								break;
							}
						}

						if (k < rp2.linkNode.Count) {
							rp2.linkNode.RemoveAt( k );
							rp2.linkWeight.RemoveAt( k );
						}

						rp1.linkNode.RemoveAt( j );
						rp1.linkWeight.RemoveAt( j );
						--j;
					}
				}
			}
		}

		/// <summary>
		/// Segment test in the x-z plane: s is the cross product of the two directions, t1 is where
		/// the crossing lies along A and t2 along B, and both must be in [0, 1]. For A (0,0)-(2,2)
		/// and B (0,2)-(2,0), s = -8, s1 = s2 = -4, so t1 = t2 = 0.5 and the result is true.
		/// </summary>
		private bool IsIntersection( Vector2 AP1, Vector2 AP2, Vector2 BP1, Vector2 BP2 )
		{
			double s = ( BP2.y - BP1.y ) * ( AP2.x - AP1.x ) - ( BP2.x - BP1.x ) * ( AP2.y - AP1.y );
			// Parallel and collinear segments both give s = 0 and never count as crossing.
			if (s == 0) {
				return false; // 평행
			}

			double s1, s2;
			s1 = ( BP2.x - BP1.x ) * ( AP1.y - BP1.y ) - ( BP2.y - BP1.y ) * ( AP1.x - BP1.x );
			s2 = ( AP2.x - AP1.x ) * ( AP1.y - BP1.y ) - ( AP2.y - AP1.y ) * ( AP1.x - BP1.x );

			double t1 = s1 / s;
			double t2 = s2 / s;

			if (t1 < 0 || t1 > 1 || t2 < 0 || t2 > 1) {
				return false; // 선분상에 없다
			}

			// 동일 선상 체크
			if (s1 == 0 && s2 == 0) {
				// With s nonzero, s1 and s2 both zero means t1 = t2 = 0, that is, the segments
				// meet where AP1 equals BP1, and that touch is not counted.
				return false; // 한 선분 상에 존재한다.
			}

			return true; // 교차
		}

		private int GetNodeIndex( RoadPoint _point )
		{
			int i = 0;
			for (i = 0; i < points.Count; i++) {
				if(points[ i ] == _point)	break;
			}

			if (i < points.Count) {
				return i;
			}

			return -1;
		}

		/// <summary>
		/// Positions become nodeIndex first, so the indices written from each linkNode match the
		/// current list order; weights are recomputed from positions.
		/// </summary>
		public void LinkToIndex()
		{
			// 노드 인덱스 설정
			for (int i = 0; i < points.Count; i++) {
				points[ i ].nodeIndex = i;
			}

			// 링크노드를 링크인덱스로 변경해준다.
			for (int i = 0; i < points.Count; i++) {
				RoadPoint point = points[ i ];
				point.linkIndex.Clear();
				point.linkWeight.Clear();

				for (int j = 0; j < point.linkNode.Count; j++) {
					point.linkIndex.Add( point.linkNode[ j ].nodeIndex );

					float distance = NkUtil.Distance2DFromVec3( point.position, point.linkNode[ j ].position );
					point.linkWeight.Add( distance );
				}
			}
		}

		/// <summary>
		/// Every linkIndex entry must be a valid position in points, or the lookup throws; weights
		/// are recomputed rather than taken from the saved data.
		/// </summary>
		public void IndexToLink()
		{
			for (int i = 0; i < points.Count; i++) {
				RoadPoint point = points[ i ];

				// point.linkNode.Clear() 이렇게 하면 NullReferenceException가 발생해서 if문으로 수정함.
				if (point.linkNode == null)
					point.linkNode = new List<RoadPoint>();
				else
					point.linkNode.Clear();

				point.linkWeight.Clear();

				for (int j = 0; j < point.linkIndex.Count; j++) {
					point.linkNode.Add( points[ point.linkIndex[j] ] );

					float distance = NkUtil.Distance2DFromVec3( point.position, points[ point.linkIndex[ j ] ].position );
					point.linkWeight.Add( distance );
				}
			}
		}
		
		/// <summary>
		/// Replaces every point's score array with a zeroed one, so existing scores are discarded.
		/// </summary>
		public void	SetPowerScoreTeamCnt( int teamCnt )
		{
			for (int i = 0; i < points.Count; ++i) {
				points[ i ].powerScore = new int[ teamCnt ];
			}

			powerScoreTeamCnt = teamCnt;
		}

		/// <summary>
		/// Reads the score of the single nearest point within GET_RP_MAX_DIST, or returns -1 when
		/// no point is that close or teamNum is outside that point's array.
		/// </summary>
		public int	GetPowerScore( Vector3 _pos, int teamNum )
		{
			RoadPoint	rp	= GetNearRP( _pos, GET_RP_MAX_DIST );

			if (rp == null ||
				teamNum < 0 ||
				teamNum >= rp.powerScore.Length) {
				return	-1;
			}

			return	rp.powerScore[teamNum];
		}

		/// <summary>
		/// Adds a share of score to every point strictly within GET_RP_MAX_DIST of _pos and returns
		/// the highest resulting score among them, or -1 if none were in range.
		/// </summary>
		public int	AddPowerScore( Vector3 _pos, int teamNum, int score )
		{
			if (teamNum < 0 || teamNum >= powerScoreTeamCnt) {
				return	-1;
			}

			int	scoreMax	= -1;

			for (int i = 0;i < points.Count; ++i) {
				float distance	= NkUtil.Distance2DFromVec3( _pos, points[i].position );
				distance	= Simulator.SyncData.Round3( distance );
				
				if (distance < GET_RP_MAX_DIST) {
					// The share grows with distance and is truncated toward zero: for a score of
					// 100, a point 15 away gets 50, a point at distance 0 gets 0 and a point 29.9
					// away gets 99.
					points[i].powerScore[teamNum] += (int)(score * (distance/(double)GET_RP_MAX_DIST));

					if (scoreMax < points[i].powerScore[teamNum])
						scoreMax = points[i].powerScore[teamNum];
				}
			}

			return	scoreMax;
		}

		/// <summary>
		/// Same as AddPowerScore except that each nearby point's score is overwritten with the
		/// distance-scaled value.
		/// </summary>
		public int	SetPowerScore( Vector3 _pos, int teamNum, int score )
		{
			if (teamNum < 0 || teamNum >= powerScoreTeamCnt) {
				return	-1;
			}

			int	scoreMax	= -1;

			for (int i = 0;i < points.Count; ++i) {
				float distance	= NkUtil.Distance2DFromVec3( _pos, points[i].position );
				distance	= Simulator.SyncData.Round3( distance );

				if (distance < GET_RP_MAX_DIST) {
					points[i].powerScore[teamNum] = (int)(score * (distance/(double)GET_RP_MAX_DIST));

					if (scoreMax < points[i].powerScore[teamNum])
						scoreMax = points[i].powerScore[teamNum];
				}
			}

			return	scoreMax;
		}
	}

	/// <summary>
	/// roadPoints must be set by an Init method or JsonImport before SearchPath, which uses it
	/// without a null check.
	/// </summary>
	public class RoadPointMain
	{
		public RoadPointMain()
		{
		}

		RoadPoints roadPoints;
		NavMeshPlus.Plugin.NavGridService navService;
		RoadPointPathFinder roadPointPathFinder;


		/// <summary>
		/// Separate from RoadPoints.powerScoreTeamCnt; while it is 0, the score methods here return
		/// -1.
		/// </summary>
		int		powerScoreTeamCnt	= 0;	// PowerScore 사용시 사용하는 팀 갯수

		void SetDrawPath( List<Vector3> pathList )
		{
			if (roadPointPathFinder != null) {
				roadPointPathFinder.SetDrawPath( pathList );
				roadPointPathFinder.drawPath = true;
			}
		}

		public bool hasRoadPoints()
		{
			if (roadPoints == null)
				return false;

			return true;
		}
		public void InitRoadPointClient()
		{
			// Shares the scene component's RoadPoints object rather than copying it.
			roadPointPathFinder	= UnityEngine.Object.FindObjectOfType<RoadPointPathFinder>();

			if (roadPointPathFinder != null) {
				roadPoints = roadPointPathFinder.roadPoints;
				InitRoadPoint();
			}
		}

		public void InitRoadPointServer( int mapID )
		{
			RoadPoints	rp	= NavMeshPlus.Plugin.GridMapCache.GetGridRoadPoint( mapID );

			if (rp == null) {
				MPLOG.LogWarning( string.Format( "Error! GridMapCache.GetGridRoadPoint({0}) return null!", mapID ) );
				return;
			}

			// The clone keeps renumbering, link rebuilding and score arrays away from the cached
			// graph.
			roadPoints	= new RoadPoints();
			roadPoints.Clone( rp );

			InitRoadPoint();
		}

		void JsonImport( string filePath )
		{
			// Cleared first, so an empty file leaves hasRoadPoints false.
			roadPoints = null;

			string json = string.Empty;
			// Encoding.Unicode is UTF-16 little-endian, the same encoding
			// RoadPointPathFinder.JsonExport writes.
			using (System.IO.StreamReader r = new System.IO.StreamReader( filePath, System.Text.Encoding.Unicode )) {
				json = r.ReadToEnd();
				r.Close();
			}

			if (json == string.Empty)
				return;

			roadPoints = fastJSON.JSON.ToObject<RoadPoints>( json );

			if (roadPoints != null) {
				roadPoints.IndexToLink();
				InitRoadPoint();
			}
		}

		List<RoadPoint> rpList;
		/// <summary>
		/// Flag mask from the current SearchPath call, read by DijkstraSearch.
		/// </summary>
		int				canPropertie;

		/// <summary>
		/// Per-node search state indexed by nodeIndex: the best accumulated cost, where 0 means not
		/// reached, and the previous node on that path.
		/// </summary>
		float[]		weightArray;
		int[]		reverseArray;

		/// <summary>
		/// Rerun this after points are added or removed, since DijkstraSearch indexes the search
		/// arrays by nodeIndex.
		/// </summary>
		public void	InitRoadPoint()
		{
			rpList = roadPoints.GetPoints();

			for (int i = 0; i < rpList.Count; i++) {
				rpList[ i ].nodeIndex = i;
			}

			weightArray		= new float[rpList.Count];
			reverseArray	= new int[rpList.Count];

			roadPoints.IndexToLink();
		}

		/// <summary>
		/// Needed before SearchPath with useNav, which hands the path to this service.
		/// </summary>
		public void	SetNavService( NavMeshPlus.Plugin.NavGridService service )
		{
			navService = service;
		}


		/// <summary>
		/// A new count resets every point's scores to zero.
		/// </summary>
		public bool SetPowerScoreTeamCnt( int teamCnt )
		{
			if (roadPoints == null || teamCnt <= 0)
				return	false;

			powerScoreTeamCnt	= teamCnt;

			roadPoints.SetPowerScoreTeamCnt( teamCnt );

			return	true;
		}

		public int	GetPowerScore( Vector3 _pos, int teamNum )
		{
			if (powerScoreTeamCnt <= 0) {
				return	-1;
			}

			return	roadPoints.GetPowerScore( _pos, teamNum );
		}

		public int	AddPowerScore( Vector3 _pos, int teamNum, int score )
		{
			if (powerScoreTeamCnt <= 0) {
				return	-1;
			}

			return	roadPoints.AddPowerScore( _pos, teamNum, score );
		}

		public int	SetPowerScore( Vector3 _pos, int teamNum, int score )
		{
			if (powerScoreTeamCnt <= 0) {
				return	-1;
			}

			return	roadPoints.SetPowerScore( _pos, teamNum, score );
		}

		/// <summary>
		/// The result is built backwards, giving goalPos, then graph points from goal to start,
		/// then startPos. It lives in a field that the next call reuses. If either end has no point
		/// within the weighted range of 100, the result is just [goalPos].
		/// </summary>
		public	List<Vector3>		SearchPath( Vector3 startPos, Vector3 goalPos, bool useNav, int propertie, int powerScoreTeamNUm, out bool findPath )
		{
			findPath		= false;
			canPropertie	= propertie;

			resultPath.Clear();
			resultPath.Add( goalPos );

			RoadPoint startPoint = roadPoints.GetNearRP( startPos, goalPos, 100.0f );
			RoadPoint goalPoint = roadPoints.GetNearRP( goalPos, startPos, 100.0f );

			if (startPoint == null || goalPoint == null) {
				return resultPath;
			}

			// If both ends snap to the same point the goal cannot be reached, because links into
			// the start are skipped, so findPath stays false and the result is [goalPos,
			// startPos].
			findPath	= DijkstraSearch( startPoint.nodeIndex, goalPoint.nodeIndex, powerScoreTeamNUm );
			resultPath.Add( startPos );

			if (useNav) {
				// Only a found path is simplified, and the result is then simplifyPath, another
				// reused field.
				if (findPath && resultPath.Count > 1) {
					Simplify();
					DividePath();
					SetDrawPath(simplifyPath);
					return simplifyPath;
				}
			}
			SetDrawPath( resultPath );
			return resultPath;
		}

		private void Simplify()
		{
			simplifyPath = navService.SetSimplifyPath( resultPath );
		}

		List<Vector3> divideTmp = new List<Vector3>();
		/// <summary>
		/// Inserts points every 15 units along segments longer than 25 until 25 or less remains. A
		/// 50-unit segment gets points at 15 and 30, leaving gaps of 15, 15 and 20.
		/// </summary>
		private void DividePath()
		{
			if (simplifyPath.Count <= 1) {
				return;
			}

			int i = 0;
			divideTmp.Clear();
			for (i = 1; i < simplifyPath.Count; i++) {
				divideTmp.Add( simplifyPath[ i - 1 ] );

				float distance = NkUtil.Distance2DFromVec3( simplifyPath[ i - 1 ], simplifyPath[ i ] );

				if (distance <= 25.0f) {
					continue;
				}

				Vector3 dir = ( simplifyPath[ i ] - simplifyPath[ i - 1 ] ).normalized * 15.0f;
				Vector3 curPos = simplifyPath[ i - 1 ];

				while (distance > 25.0f) {
					curPos += dir;
					divideTmp.Add( curPos );
					distance -= 15.0f;
				}
			}

			// After the loop i equals the count, so this adds the final point, which the loop
			// never adds.
			divideTmp.Add( simplifyPath[ i - 1 ] );
			simplifyPath.Clear();
			simplifyPath.AddRange( divideTmp );
		}


		Queue<int>		searchQue	= new Queue<int>();
		List<Vector3>	resultPath	= new List<Vector3>();
		List<Vector3>	simplifyPath= new List<Vector3>();

		/// <summary>
		/// Label-correcting search with a FIFO queue, where a node is queued again each time its
		/// cost drops. Each edge costs its length plus, when teamNum is valid, the other teams'
		/// scores at the point being left. On success the nodes from goal back to start are
		/// appended to resultPath.
		/// </summary>
		private bool DijkstraSearch( int startIndex, int goalIndex, int teamNum )
		{
			bool found = false;

			searchQue.Clear();
			searchQue.Enqueue( startIndex );

			// Other entries keep old values, but the back-trace follows only nodes reached in this
			// search and stops here.
			reverseArray[ startIndex ] = -1;

			for (int i = 0; i < weightArray.Length; i++) {
				weightArray[ i ] = 0;
			}

			while (searchQue.Count > 0) {
				int front = searchQue.Dequeue();

				RoadPoint point = rpList[ front ];

				for (int i = 0; i < point.linkNode.Count; i++) {
					int linkIndex = point.linkNode[ i ].nodeIndex;

					// The start's cost stays 0, so links into it are skipped, and a point whose
					// flag shares no bit with the mask is never left.
					if (linkIndex == startIndex || (point.bitFlag & canPropertie) == 0) {
						continue;
					}

					float addWeight = weightArray[ front ] + point.linkWeight[ i ];

					if (0 <= teamNum && teamNum < powerScoreTeamCnt) {
						for (int j = 0; j < point.powerScore.Length; j++) {
							if (j == teamNum)
								continue;

							addWeight += point.powerScore[ j ];
						}
					}

					// A cost of 0 means not reached yet, so the first arrival always sets it.
					if (weightArray[ linkIndex ] == 0 || weightArray[ linkIndex ] > addWeight) {
						weightArray[ linkIndex ] = addWeight;
						reverseArray[ linkIndex ] = front;

						// The goal gets its cost and predecessor but is never expanded.
						if (linkIndex == goalIndex) {
							found = true;
							continue;
						}

						searchQue.Enqueue( linkIndex );
					}
				}
			}

			if (found) {
				int now = goalIndex;

				while (now != -1) {
					resultPath.Add( rpList[ now ].position );
					now = reverseArray[ now ];
				}
			}

			return found;
		}
	}
}
