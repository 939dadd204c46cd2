using UnityEngine;

/// <summary>
/// "SpecialPanel": a yes/no box opened for one of several cases (its type), showing one string
/// (a nickname or a guild name) and, while a wait is counted, the seconds waited. Close with
/// POPUP_OPERATION.OK runs the yes callback, with CANCEL the no callback, each with the user data.
/// </summary>
public class SpecialMsgBoxDlg : UIForm
{
	UILabel _labelContents;
	UILabel _labelTime;
	UIButtonEx _buttonYes;
	UIButtonEx _buttonNo;

	string _strData = string.Empty;
	string _userData = string.Empty;
	ButtnEventDelegate _deleYes;
	ButtnEventDelegate _deleNo;

	float _updateTime;
	bool _isUpdateTime;

	public override void BindUIControls()
	{
		var transButtonType = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type2");
		if (null != transButtonType)
		{
			this.BindControl<UIButtonEx>(transButtonType, ref _buttonYes, "Button_Yes");
			this.BindControl<UIButtonEx>(transButtonType, ref _buttonNo, "Button_No");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonYes, OnClickYes);
		BindEvent(_buttonNo, OnClickNo);
	}

	/// <summary>
	/// The type picks the contents shown, "Contents_Type<n>" (its own text around the string and
	/// the seconds); the other types' contents are hidden.
	/// </summary>
	public void Open(int type)
	{
		base.Open();

		for (int i = 0; i < UIObject.transform.childCount; i++)
		{
			Transform child = UIObject.transform.GetChild(i);
			if (child.name.StartsWith("Contents_Type"))
				child.gameObject.SetActive(child.name == "Contents_Type" + type);
		}
		_labelContents = null;
		_labelTime = null;
		var trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type" + type);
		if (null != trans)
		{
			this.BindControl<UILabel>(trans, ref _labelContents, "Label_Contents");
			this.BindControl<UILabel>(trans, ref _labelTime, "Label_Time");
			trans.gameObject.SetActive(true);
		}

		if (null != _labelContents)
		{
			_labelContents.text = _strData;
		}
	}

	public void Close(int operation)
	{
		_isUpdateTime = false;
		base.Close();

		if (operation == (int)POPUP_OPERATION.OK)
		{
			if (null != _deleYes)
			{
				_deleYes(_userData);
			}
		}
		else if (operation == (int)POPUP_OPERATION.CANCEL)
		{
			if (null != _deleNo)
			{
				_deleNo(_userData);
			}
		}
	}

	public void Set_Delegate(ButtnEventDelegate deleYes, ButtnEventDelegate deleNo, string userData = "")
	{
		_deleYes = deleYes;
		_deleNo = deleNo;
		_userData = userData;
	}

	public void Set_StrData(string strData)
	{
		_strData = strData;
	}

	/// <summary> Starts counting up from the seconds already waited. </summary>
	public void Set_UpdateTime(long accumulateSec)
	{
		_updateTime = accumulateSec;
		_isUpdateTime = true;
	}

	public override void Update()
	{
		if (!_isUpdateTime)
			return;

		_updateTime += Time.deltaTime;
		if (null != _labelTime)
		{
			_labelTime.text = ((int)_updateTime).ToString();
		}
	}

	void OnClickYes()
	{
		Close((int)POPUP_OPERATION.OK);
	}

	void OnClickNo()
	{
		Close((int)POPUP_OPERATION.CANCEL);
	}
}
