/*
 * Draws a short-lived line with an arrow head from a parent transform toward a point or an object.
 * The constructor instantiates the ally or enemy trail prefab under the parent and hides it.
 * set_target shows it and sets an end time. update, called each frame, grows the line toward the
 * target over the first 0.2 seconds, and hides it once the time is up or the point is zero. Timing
 * uses real time since startup, so Unity's time scale does not affect it.
 */
using UnityEngine;


public class TargetTrailer
{
    /// <summary>
    /// When set, both set_target overloads return without doing anything.
    /// </summary>
    public static bool disable_byGM = false;

    static string PREFAB_NAME = "ArtResources/Effects/eff_trail/Trail";
	static string PREFAB_ENEMY_NAME = "ArtResources/Effects/eff_trail/Trail_Enemy";
    GameObject go_trailer = null;
	Transform trans_arrow = null;
    LineRenderer line_renderer = null;

    Vector3 targetPos = Vector3.zero;
    GameObject target = null;
    float time_life = 0.0f;

    bool activity = false;
    float time_start;

    public TargetTrailer(Transform parent, bool enemy)
    {
        string prefab_name = null;
		string mat_name = null;

		if (enemy)
		{
            prefab_name = PREFAB_ENEMY_NAME;
		}
		else
        {
            prefab_name = PREFAB_NAME;
        }

		// prefab
        UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(prefab_name);
        if (obj == null)
        {
            NDebug.LogError("load resource errror: name:{0}", prefab_name);
        }
        go_trailer = Object.Instantiate(obj) as GameObject;

		// The prefab needs direct children named dm_trail, holding the LineRenderer, and Trail,
		// used as the arrow.
		Transform trans_body = NkUtil.GetChildNoRecursive(go_trailer.transform, "dm_trail");
		line_renderer = trans_body.GetComponent<LineRenderer>();
		trans_arrow = NkUtil.GetChildNoRecursive(go_trailer.transform, "Trail");
		go_trailer.transform.parent = parent;


        set_activity(false);
    }

    public void set_target(Vector3 _targetPos, float duration = 0.7f, bool forceStart = false)
    {
        if (disable_byGM) return;
        target = null;
        targetPos = _targetPos;
        time_life = Time.realtimeSinceStartup + duration;
        time_start = Time.realtimeSinceStartup;
		
		if (forceStart)
		{
			// A start time of 0 makes the growth factor 1 at once, so the line appears at full
			// length.
			time_start = 0.0f;
		}

        set_activity(true);
        update_position();
    }
    public void set_target(GameObject _target, float duration = 0.7f)
    {
        if (disable_byGM) return;
        // targetPos is not set here; update_position copies the object's position into it on each
        // call.
        target = _target;
        time_life = Time.realtimeSinceStartup + duration;
        time_start = Time.realtimeSinceStartup;
        set_activity(true);
        update_position();
    }

    public void reset_target()
    {
        target = null;
        targetPos = Vector3.zero;
        time_life = 0.0f;
        time_start = 0.0f;
        set_activity(false);
    }

    void set_activity(bool _activity)
    {
        if (go_trailer == null || go_trailer.gameObject == null)
            return;

        activity = _activity;
        go_trailer.gameObject.SetActive(activity);
    }

    void update_position()
    {
        float use_time = Time.realtimeSinceStartup - time_start;
        // The line grows over 0.2 s, so 0.05 s in gives a quarter of the way. The clamp to 0.1..1
        // keeps it visible from the first frame.
        float factor = use_time * 1.0f / 0.2f;
        if (factor < 0.1f) factor = 0.1f;
        if (factor > 1.0f) factor = 1.0f;

        if (target != null)
        {
            targetPos = target.transform.position;
        }

        if (go_trailer == null || go_trailer.transform.parent == null) return;
        Vector3 from = go_trailer.transform.parent.position;
        // The line starts at the parent's position, so it follows the owner as it moves.
        Vector3 dir = (targetPos - from) * factor;
        Vector3 to = from + dir;

        line_renderer.SetPosition(0, from);
        line_renderer.SetPosition(1, to);

        trans_arrow.position = to;
        trans_arrow.LookAt(targetPos);
    }

    public void update()
    {
        if (!activity) return;

        bool do_reset = false;
        // A target exactly at the world origin counts as no target and ends the trail.
        if (targetPos == Vector3.zero || Time.realtimeSinceStartup > time_life)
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
