/*
 * Scene component that holds an editable road-point graph and draws it with gizmos. Editing calls
 * pass straight to its RoadPoints. The Set methods store shapes (line, circle, box, start, goal,
 * path) that OnDrawGizmos draws when drawGizmo and the matching flag are on. Links live in
 * linkNode while editing, so RoadPointSave or JsonExport turns them into indices before saving,
 * and RoadPointLoad or JsonImport turns them back.
 */
namespace RoadPointSystem
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public class RoadPointPathFinder : MonoBehaviour
	{
		private Vector3 linePoint1 = Vector3.zero;
		private Vector3 linePoint2 = Vector3.zero;
		private Vector3 roundPos = Vector3.zero;
		private float radious;
		private Vector3 boxPoint1 = Vector3.zero;
		private Vector3 boxPoint2 = Vector3.zero;
		private Vector3 startPoint = Vector3.zero;
		private Vector3 goalPoint = Vector3.zero;
		private List<Vector3> pathList = new List<Vector3>();


		/// <summary>
		/// These flags are not serialized, so each returns to its default when the object is
		/// reloaded.
		/// </summary>
		[NonSerialized]
		[HideInInspector]
		public bool drawGizmo = true;

		[NonSerialized]
		[HideInInspector]
		public bool drawLine;
		[NonSerialized]
		[HideInInspector]
		public bool drawRound;
		[NonSerialized]
		[HideInInspector]
		public bool drawBox;
		[NonSerialized]
		[HideInInspector]
		public bool drawStartBox;
		[NonSerialized]
		[HideInInspector]
		public bool drawGoalBox;
		[NonSerialized]
		[HideInInspector]
		public bool drawPath;

		/// <summary>
		/// Unity serializes this public field with the component, but linkNode is not saved, so
		/// links are empty until RoadPointLoad or RoadPointMain.InitRoadPointClient rebuilds them.
		/// </summary>
		public RoadPoints roadPoints = new RoadPoints();

		void OnDrawGizmos()
		{
			if (drawGizmo) {
				DrawRoadPoints();
				DrawLine();
				DrawRound();
				DrawBox();
				DrawStartBox();
				DrawGoalBox();
				DrawPath();
			}
		}

		private void DrawRoadPoints()
		{
			List<RoadPoint> points = roadPoints.GetPoints();

			for (int i = 0; i < points.Count; i++) {
				RoadPoint point = points[ i ];

				Color col = new Color( 0, 0, 0 );
				// Bit 1 adds green and bit 2 adds blue, so a point with both flags is drawn (0,
				// 0.5, 0.5) and one with neither is drawn black.
				if ((point.bitFlag & 1) > 0) col.g += 0.5f;
				if ((point.bitFlag & 2) > 0) col.b += 0.5f;
				Gizmos.color = col;

				Vector3 pos = new Vector3( point.position.x, point.position.y + 0.2f, point.position.z );
				Gizmos.DrawCube( pos, Vector3.one );

				// 포인트 사이의 라인 그리기
				if (point.linkNode == null)
					continue;

				// linkNode can be null after deserialization, hence the check above. Links are
				// two-way, so each edge is drawn once from each end.
				for (int j = 0; j < point.linkNode.Count; j++) {
					Gizmos.color = new Color( 1, 0.65f, 0 );
					Vector3 pos2 = new Vector3( point.linkNode[ j ].position.x, point.linkNode[ j ].position.y + 0.2f, point.linkNode[ j ].position.z );
					Gizmos.DrawLine( pos, pos2 );
				}
			}
		}

		public void SetLinePosition( Vector3 _point1, Vector3 _point2 )
		{
			linePoint1 = _point1;
			linePoint2 = _point2;
		}

		private void DrawLine()
		{
			if (!drawLine) {
				return;
			}

			Gizmos.color = new Color( 1, 0, 0 );
			Gizmos.DrawLine( linePoint1, linePoint2 );
		}

		public void SetMousePosition( Vector3 _roundPos, float _radious )
		{
			roundPos = _roundPos;
			radious = _radious;
		}

		private void DrawRound()
		{
			if (!drawRound) {
				return;
			}

			Gizmos.color = new Color( 0.3f, 0.8f, 0 );
			Vector3 pos = new Vector3( roundPos.x, roundPos.y + 0.2f, roundPos.z );
			Gizmos.DrawWireSphere( roundPos, radious );
		}

		public void SetBoxPosition( Vector3 _point1, Vector3 _point2 )
		{
			boxPoint1 = _point1;
			boxPoint2 = _point2;
		}

		private void DrawBox()
		{
			if (!drawBox) {
				return;
			}

			// Uses the same corner ordering as RoadPoints.DeleteRP(startPos, endPos) and draws the
			// rectangle at the first corner's height plus 0.2.
			float y = boxPoint1.y + 0.2f;
			float startX	= boxPoint1.x < boxPoint2.x ? boxPoint1.x : boxPoint2.x;
			float endX		= boxPoint1.x > boxPoint2.x ? boxPoint1.x : boxPoint2.x;
			float startZ	= boxPoint1.z < boxPoint2.z ? boxPoint1.z : boxPoint2.z;
			float endZ		= boxPoint1.z > boxPoint2.z ? boxPoint1.z : boxPoint2.z;

			Vector3 pos1 = Vector3.zero;
			Vector3 pos2 = Vector3.zero;

			// 박스 그리기
			Gizmos.color = new Color( 1, 0, 0 );

			pos1 = new Vector3( startX, y, startZ );
			pos2 = new Vector3( endX, y, startZ );
			Gizmos.DrawLine( pos1, pos2 );

			pos1 = new Vector3( endX, y, startZ );
			pos2 = new Vector3( endX, y, endZ );
			Gizmos.DrawLine( pos1, pos2 );

			pos1 = new Vector3( endX, y, endZ );
			pos2 = new Vector3( startX, y, endZ );
			Gizmos.DrawLine( pos1, pos2 );

			pos1 = new Vector3( startX, y, endZ );
			pos2 = new Vector3( startX, y, startZ );
			Gizmos.DrawLine( pos1, pos2 );
		}

		public void SetStartPosition( Vector3 _point )
		{
			startPoint = _point;
		}

		public void SetGoalPosition( Vector3 _point )
		{
			goalPoint = _point;
		}

		private void DrawStartBox()
		{
			if (!drawStartBox) {
				return;
			}

			Gizmos.color = new Color( 0.8f, 0f, 0f );
			Gizmos.DrawSphere( startPoint, 1.5f );
		}

		private void DrawGoalBox()
		{
			if (!drawGoalBox) {
				return;
			}

			Gizmos.color = new Color( 0.5f, 0.5f, 1f );
			Gizmos.DrawSphere( goalPoint, 1.5f );
		}

		/// <summary>
		/// Copies the points so later changes to the caller's list, which RoadPointMain reuses
		/// between searches, do not change what is drawn.
		/// </summary>
		public void SetDrawPath( List<Vector3> path )
		{
			pathList.Clear();
			for (int i = 0; i < path.Count; i++) {
				pathList.Add( path[ i ] );
			}
		}

		private void DrawPath()
		{
			if (!drawPath || pathList.Count == 0) {
				return;
			}

			Gizmos.color = Color.cyan;

			for (int i = 1; i < pathList.Count; i++) {
				Vector3 pos1	= pathList[ i - 1 ];
				Vector3 pos2	= pathList[ i ];

				// Raised above the 0.2 used for points and links, so the path shows over them.
				pos1.y	+= 0.4f;
				pos2.y	+= 0.4f;
				Gizmos.DrawLine(pos1, pos2);
			}
		}

		public void MakeRP( Vector3 position, int bitFlag, float linkDistance )
		{
			roadPoints.MakeRP( position, bitFlag, linkDistance );
		}

		public void DeleteRP( Vector3 startPos, Vector3 endPos )
		{
			roadPoints.DeleteRP( startPos, endPos );
		}

		public void MakeEdge( RoadPoint rp1, RoadPoint rp2 )
		{
			roadPoints.MakeEdge( rp1, rp2 );
		}

		public void DeleteEdge( Vector3 startPos, Vector3 endPos )
		{
			roadPoints.DeleteEdge( startPos, endPos );
		}

		public RoadPoint GetNearRP( Vector3 pos, float maxDist )
		{
			return roadPoints.GetNearRP( pos, maxDist );
		}

		

		/// <summary>
		/// Renumbers points and writes linkIndex from linkNode so the graph can be saved.
		/// </summary>
		public void RoadPointSave()
		{
			roadPoints.LinkToIndex();
		}

		

		public void RoadPointLoad()
		{
			roadPoints.IndexToLink();
		}

		/// <summary>
		/// Reads UTF-16 text, and the loaded graph replaces the current one only after IndexToLink
		/// has rebuilt its links.
		/// </summary>
		public void JsonImport( string filePath )
		{
			RoadPoints loaded = null;

			string json = string.Empty;
			using (System.IO.StreamReader r = new System.IO.StreamReader( filePath, System.Text.Encoding.Unicode )) {
				json = r.ReadToEnd();
				r.Close();
			}

			loaded = fastJSON.JSON.ToObject<RoadPoints>( json );
			loaded.IndexToLink();
			roadPoints = loaded;

		}

		/// <summary>
		/// Links are turned into indices first, since linkNode is not written; the file is then
		/// overwritten in the UTF-16 encoding that JsonImport reads.
		/// </summary>
		public void JsonExport( string filePath )
		{
			roadPoints.LinkToIndex();
			string json = string.Empty;

			json = fastJSON.JSON.ToNiceJSON( roadPoints );
			using (System.IO.StreamWriter r = new System.IO.StreamWriter( filePath, false, System.Text.Encoding.Unicode )) {
				r.WriteLine( json );
				r.Close();
			}
		}
	}
}
