using UnityEngine;

/// <summary>
/// "ControlAttentionBG_New" in the PvP tutorial: a dark backing with a highlight frame put over the
/// control the player must press, scaled to the size the tutorial step gives.
/// </summary>
public class PVP_AttentionDlg : UIForm
{
	Transform _transAttention;

	public override void BindUIControls()
	{
		_transAttention = NkUtil.GetChild(UIObject.transform, "Attention");
	}

	public void SetAttentionObject(GameObject target, float size)
	{
		Open();

		if (null == target || null == _transAttention)
			return;

		_transAttention.position = target.transform.position;
		_transAttention.localScale = new Vector3(size, size, 1f);
	}
}
