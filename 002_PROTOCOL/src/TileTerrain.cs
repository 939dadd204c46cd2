/*
 * Holds a terrain's tile grid and merges its tile objects into combined meshes. Tiles are grouped
 * by a 4-connected flood fill over tiles that share one material. Each group becomes a child whose
 * name starts with "_TB", which is how later calls find groups. EnterEditMode undoes grouping by
 * moving tiles back under the terrain and deleting the groups. CombineGroups calls it first, so
 * combining can be repeated.
 */
using UnityEngine;
using System.Collections.Generic;
using TGrid;

public class TileTerrain : MonoBehaviour {
	[SerializeField]	private TTiles 	tiles = null;

	/// <summary>
	/// Creates an empty TTiles on first access when none was serialized; the other methods read the
	/// field directly.
	/// </summary>
	public TGrid.TTiles Tiles { 
		get { 
			if(tiles != null) return tiles;

			tiles = new TTiles();
			return tiles;
		}
	}

	public bool IsCombined() {
		List<GameObject> lst = GetCombineGroupList();
		// True once any "_TB" group child exists.
		return (lst.Count > 0);
	}

	public void ReCreate(TileGrid.CreateTileBlock createTileBlock)
	{
		tiles.ReCreate(createTileBlock);
	}

	/// <summary>
	/// Destroys the tile objects held inside groups, then drops the tile array; the group objects
	/// themselves stay.
	/// </summary>
	public void RemoveEditData() {
		List<GameObject> combineGroup = GetCombineGroupList();
		foreach(GameObject goGrp in combineGroup) {
			// Each pass detaches the first child, so childCount falls and the loop ends when the
			// group is empty.
			while(goGrp.transform.childCount > 0) {
				Transform ch = goGrp.transform.GetChild(0);
				ch.parent = null;
				GameObject.DestroyImmediate(ch.gameObject);
   			}
		}

		tiles.RemoveTileGrid ();
	}

	private List<GameObject> GetCombineGroupList() {
		List<GameObject>	combineGroup = new List<GameObject>();

		for(int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if( t.gameObject.name.StartsWith("_TB") ) {
				combineGroup.Add(t.gameObject);
			}
		}

		return combineGroup;
	}

	public void EnterEditMode() {
		List<GameObject> combineGroup = GetCombineGroupList();
		foreach(GameObject goGrp in combineGroup) {
			while(goGrp.transform.childCount > 0) {
				Transform	ch = goGrp.transform.GetChild(0);
				ch.parent = transform;
				ch.gameObject.SetActive(true);
			}
		}

		RemoveCombineGroup (combineGroup);
	}

	/// <summary>
	/// Each direct child that has children is merged into one mesh built from its children's world
	/// matrices, and the originals are deactivated. Groups are created at the world origin and keep
	/// that pose when parented, so world-space vertices land in place. Material and layer come from
	/// the first child only.
	/// </summary>
	public List<Mesh> CombineMeshes() {
		List<Mesh>	lstMesh = new List<Mesh>();
		CombineGroups();
		
		for(int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if(t.childCount <= 0) continue;
			
			MeshFilter[] mfs = t.GetComponentsInChildren<MeshFilter>();
			CombineInstance[]	combine = new CombineInstance[mfs.Length];
			for(int i2 = 0; i2 < mfs.Length; ++i2) {
				combine[i2].mesh = mfs[i2].sharedMesh;
				combine[i2].transform = mfs[i2].transform.localToWorldMatrix;
				mfs[i2].gameObject.SetActive(false);
			}
			
			MeshRenderer mr    = t.gameObject.AddComponent<MeshRenderer>();
			MeshFilter   filter   = t.gameObject.AddComponent<MeshFilter>();


			Mesh combinedMesh = new Mesh();
			combinedMesh.CombineMeshes(combine);
			lstMesh.Add (combinedMesh);
			filter.mesh = combinedMesh;
			mr.sharedMaterials = t.GetChild(0).renderer.sharedMaterials;
			mr.gameObject.layer = t.GetChild(0).gameObject.layer;
		}
		return lstMesh;
	}

	private void CombineGroups() {
		if( tiles == null || tiles.tileCount == 0) return;
		bool[] maskVisit = new bool[tiles.tileCount];

		// Dissolves existing groups first so every tile object is back under the terrain before
		// regrouping.
		EnterEditMode();
		List<GameObject>	combineGroup = GetCombineGroupList();

		RemoveCombineGroup (combineGroup);

		int	idx = 0; int groupCnt = 0;
		for(int y = 0; y < tiles.height; ++y) {
			for(int x = 0; x < tiles.width; ++x) {
				idx = y * tiles.width + x;
				// Row-major scan: each tile that has an object and is not yet taken starts a new
				// group, named with a two-digit count such as _TBGoup-01.
				if(maskVisit[idx] || (tiles.GetTileObject(idx) == null)) continue;

				++groupCnt;
				GameObject goGrp = new GameObject(string.Format("_TBGoup-{0}", groupCnt.ToString("D2")));
				combineGroup.Add (goGrp);
				goGrp.transform.parent = transform;
				
				CombineNeighbour(x, y, maskVisit, goGrp.transform, null);
			}
		}
	}

	private void RemoveCombineGroup(List<GameObject> combineGroup) {
		foreach(GameObject goGrp in combineGroup) {
			GameObject.DestroyImmediate(goGrp);
		}
		combineGroup.Clear ();
	}

	/// <summary>
	/// Recursive 4-way flood fill whose first tile fixes the material; a neighbour with another
	/// shared material is skipped here and later starts its own group. Marking a tile visited
	/// before recursing stops the fill from looping back, and the recursion can go as deep as the
	/// tiles in one group.
	/// </summary>
	private void CombineNeighbour(int x, int y, bool[] maskVisit, Transform groupRoot, Material mat) {
		if(x < 0 || x >= tiles.width || 
		   y < 0 || y >= tiles.height) return;
		
		int	idx = y * tiles.width + x;
		GameObject	go = tiles.GetTileObject(idx);
		if(maskVisit[idx] || (go == null)) return;

		if( mat == null ) {
			mat = go.renderer.sharedMaterial;
		}
		else {
			if(go.renderer.sharedMaterial != mat) return;		
		}

		maskVisit[idx] = true;
		tiles.GetTileObject(idx).transform.parent = groupRoot;
		
		CombineNeighbour(x - 1, y, maskVisit, groupRoot, mat);
		CombineNeighbour(x + 1, y, maskVisit, groupRoot, mat);
		CombineNeighbour(x, y - 1, maskVisit, groupRoot, mat);
		CombineNeighbour(x, y + 1, maskVisit, groupRoot, mat);
	}
}
