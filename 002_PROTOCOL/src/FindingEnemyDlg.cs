using UnityEngine;

/// <summary>
/// "FindingEnemy_NEW2": the screen shown while an opponent is searched for, with its open and
/// close animations, a message label and a frame.
/// </summary>
public class FindingEnemyDlg : UIForm
{
	UILabel _labelMessage;
	Transform _transFrame;

	public override void BindUIControls()
	{
		this.BindControl<UILabel>(UIObject.transform, ref _labelMessage, "Label_Message");
		_transFrame = NkUtil.GetChild(UIObject.transform, "Frame");
	}

	/// <summary> Plays the named clip of the form's animation. </summary>
	public void PlayAnimation(string clipName)
	{
		Animation ani = UIObject.GetComponent<Animation>();
		if (null != ani)
		{
			ani.Play(clipName);
		}
	}

	public void SetLabel(string text)
	{
		if (null != _labelMessage)
		{
			_labelMessage.text = text;
		}
	}

	public void ShowLabel(bool show)
	{
		if (null != _labelMessage)
		{
			_labelMessage.gameObject.SetActive(show);
		}
	}

	public void ShowFrame(bool show)
	{
		if (null != _transFrame)
		{
			_transFrame.gameObject.SetActive(show);
		}
	}
}
