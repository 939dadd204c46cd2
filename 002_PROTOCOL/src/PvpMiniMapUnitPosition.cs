/*
 * Drives a minimap marker for either a fixed world point or a tracked unit transform, refreshing
 * through repeated Invoke calls rather than Update. Each refresh maps the world position onto the
 * minimap, asks the fog system whether it is visible, and activates or deactivates the marker. For
 * another player's controllable unit that has been seen, losing sight spawns a PvpMiniMapUnitGhost
 * at the same spot, and marker and ghost reference each other until the marker is destroyed.
 */
using System;
using UnityEngine;




public class PvpMiniMapUnitPosition : MonoBehaviour
{
	short mId;
	int mKind;

	Transform worldObjTrans = null;
	Vector3 uipos = new Vector3();


	public float zPosition {get; set;}
	Material m_Material;
	bool isGhosting = false;
	PvpMiniMapUnitGhost ghost;
	bool isRevealed = false;

	public void ShowSprite(bool show)
	{
		this.gameObject.SetActive(show);
		isVisible = show;
	}

	Transform _cacheTrans;

	static float GENERAL_ZPOSITION = -1.5f;
	static float OTHER_ZPOSITION = 0.05f;

	/// <summary>
	/// Effect setup from ShowMinimapEffect: a fixed point, the default depth and no cached
	/// material, so UpdateNow never hides this marker.
	/// </summary>
	public void SetData(Vector3 worldPosition, Quaternion quat, Vector3 scale)
	{
		mId = -1;
		mKind = -1;
		this.zPosition = OTHER_ZPOSITION;

		this.worldPosition = oldWorldPosition = worldPosition;

		transform.localScale = scale;
		transform.localRotation = quat;

		transform.position = PvpMiniMap.Instance.World3DToWorldUI(worldObjTrans != null ? worldObjTrans.position : worldPosition, zPosition);

		_cacheTrans = transform;
		unitType = -1;
		isGhosting = false;
		UpdateNow();
	}
	

	/// <summary>
	/// Unit setup: the marker starts inactive until a refresh finds its position visible.
	/// CONTROLLABLE units are positioned only here, because refreshes skip their position.
	/// </summary>
	public void SetData(short id, int kind, int userNum, Transform worldobjtrans, Quaternion quat, Vector3 scale, bool isOther, int _unitType)
	{
		mId = id;
		mKind = kind;
		this.zPosition = ZPosition(mKind, userNum, isOther);

		worldObjTrans = worldobjtrans;
		worldPosition = oldWorldPosition = worldObjTrans.position;
	
		transform.localScale = scale;
		transform.localRotation = quat;

		unitType = _unitType;

		_cacheTrans = transform;

		Renderer mrmat = GetComponentInChildren<Renderer>();
		if (mrmat != null && mrmat.sharedMaterial != null)
		{
			m_Material = mrmat.sharedMaterial;
		}

		gameObject.SetActive(false);
		// Ghosts are only made for another player's CONTROLLABLE units.
		isGhosting = isOther && unitType == (int)SimForce.TYPE.CONTROLLABLE;
		if(GameDef.IsGeneral(kind) )
		{
			// Generals grow by one unit in x and y, with z scale set to 1.
			gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + 1f, gameObject.transform.localScale.y + 1f, 1.0F);
		}

		transform.position = PvpMiniMap.Instance.World3DToWorldUI(worldObjTrans != null ? worldObjTrans.position : worldPosition, zPosition);
		UpdateNow();
	}


	public void SetGhost(PvpMiniMapUnitGhost ghost)
	{
		this.ghost = ghost;
	}


	void OnDestroy()
	{
		// Tells the ghost its source is gone, so it removes itself once its spot is visible.
		if (ghost != null)
		{
			ghost.ReserveDestroy();
		}
	}


    Vector3 worldPosition;
    Vector3 oldWorldPosition;
	bool isVisible = true;

	int unitType = -1;

	void UpdateNow()
	{

		if (FOWSystem.instance == null)
		{
			this.enabled = false;
			return;
		}

		// A zero world position counts as unset. Returning here or in the branch above skips the
		// Invoke at the end, so refreshes stop.
		if (PvpMiniMap.Instance.UiMiniMap == null || (worldObjTrans == null && worldPosition == Vector3.zero))
			return;
		
		worldPosition = worldObjTrans != null ? worldObjTrans.position : this.worldPosition;

		if (unitType != (int)SimForce.TYPE.CONTROLLABLE)
		{
			uipos = PvpMiniMap.Instance.World3DToWorldUI(worldPosition, this.zPosition);
			 if (this._cacheTrans.position != uipos)
				this._cacheTrans.position = uipos;
		}
		bool show = FOWSystem.instance.IsVisible(worldPosition);

		// Latches, so a ghost is only left for a unit that has been seen.
		if (!isRevealed && show)
		{
			isRevealed = true;
		}

		// Fow가 비활성화 된 경우
		if (FOWSystem.instance != null && !FOWSystem.instance.activateFog)
		{
			// With fog off everything is shown, so no ghost appears.
			show = true;
		}

		if (m_Material)
		{
			// activeInHierarchy still being true means the marker was active after the last
			// refresh, so this runs on the refresh that loses sight.
			if (isGhosting == true && isRevealed == true && this.gameObject.activeInHierarchy == true && show == false)
			{
				if (ghost == null)
				{
					GameObject n = Instantiate(this.gameObject) as GameObject;

					n.name = n.name.Replace("(Clone)(Clone)", "(Ghost)");
					n.transform.parent = BattleRoomViewer.Instance.minimapobjectlist.transform;
					n.transform.position = this.transform.position;
					n.transform.localScale = this.transform.localScale;
					n.transform.localRotation = this.transform.localRotation;
					// Removed at once, so the copy acts only as a ghost and not as a second unit
					// marker.
					DestroyImmediate(n.GetComponent<PvpMiniMapUnitPosition>());
					this.ghost = n.AddComponent<PvpMiniMapUnitGhost>();
					this.ghost.SetData(this, worldPosition);
				}
				else if (ghost.transform.position != this.transform.position)
				{
					this.ghost.transform.position = this.transform.position;
				}
			}

			// ShowSprite(false) clears isVisible, which keeps refreshes from reactivating the
			// marker.
			if (isVisible == true)
			{
				this.gameObject.SetActive(show);
			}
		}
		
		// Non-controllable markers refresh every 1.5 to 1.75 seconds, and controllable ones every
		// 2.5 to 2.75 seconds.
		if (unitType != (int)SimForce.TYPE.CONTROLLABLE)
		{
			Invoke("UpdateNow", 1.5f + UnityEngine.Random.value * 0.25f);
		}
		else
		{
			Invoke("UpdateNow", 2.5f + UnityEngine.Random.value * 0.25f);
		}
	}

	float ZPosition(int kind, int userNum, bool isOther)
	{
		// Example: userNum 3 gives 0.03 + 0.05 = 0.08.
		float ret = (userNum * 0.01f);
		ret += OTHER_ZPOSITION;
		
		return ret;
	}
}
