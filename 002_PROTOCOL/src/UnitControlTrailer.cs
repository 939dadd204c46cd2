/*
 * Draws a full-length line with a head from the parent transform to a chosen point until it is
 * cleared. Unlike TargetTrailer, it has no lifetime and no growth. set_target shows it and draws
 * it at once, update redraws it each frame while a point is set, and reset_target or Die hide it.
 */
using UnityEngine;


/// <summary>
/// 전술창에서 유닛의 컨트롤이 되는것을 표현합니다.
/// </summary>
public class UnitControlTrailer
{
	GameObject go_trailer;
	LineRenderer line_renderer;

	Vector3 targetPos = Vector3.zero;
	bool activity = false;

	Transform trans_head;

	public UnitControlTrailer(Transform parent)
	{
		string prefab_name = "ArtResources/Effects/eff_trail/Trail_general";

		// prefab
		UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(prefab_name);
		go_trailer = Object.Instantiate(obj) as GameObject;

		// The prefab needs direct children named dm_trail, holding the LineRenderer, and Trail,
		// used as the head.
		Transform trans_body = NkUtil.GetChildNoRecursive(go_trailer.transform, "dm_trail");
		line_renderer = trans_body.GetComponent<LineRenderer>();
		trans_head = NkUtil.GetChildNoRecursive(go_trailer.transform, "Trail");

		if (go_trailer != null)
		{
			go_trailer.transform.parent = parent;
		}
	}

	// 유닛이 죽을때 호출되는것
	public void Die()
	{
		set_activity(false);
	}

	public void set_target(Vector3 _targetPos, bool target)
	{
		targetPos = _targetPos;

		if (!activity)
		{
			set_activity(true);
		}

		update_position();
	}

	public void reset_target()
	{
		targetPos = Vector3.zero;
		set_activity(false);
	}

	void set_activity(bool _activity)
	{
		activity = _activity;
		if (go_trailer != null)
		{
			go_trailer.gameObject.SetActive(activity);
		}
	}

	void update_position()
	{
		if (go_trailer == null)
			return;

		// The line starts at the parent each time, so it tracks the unit; the parent is read
		// without a null check.
		Vector3 from = go_trailer.transform.parent.position;
		Vector3 to = targetPos;

		line_renderer.SetPosition(0, from);
		line_renderer.SetPosition(1, to);

		trans_head.position = to;
		trans_head.LookAt(targetPos);
	}

	public void update()
	{
		if (!activity)
			return;

		bool do_reset = false;
		// A zero point means cleared, so a target exactly at the world origin hides the trail.
		if (targetPos == Vector3.zero)
		{
			do_reset = true;
		}

		if (do_reset)
		{
			reset_target();
		}
		else
		{
			update_position();
		}
	}
}
