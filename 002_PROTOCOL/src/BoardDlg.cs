/*
 * Shows a message board of up to four story-chat entries with page controls. SetControl does the
 * binding: it finds the widgets, sends clicks and toggle changes to methods named by string on the
 * first MonoBehaviour of the scene objects "UIEventFriend" and "UIEventCommon", reloads the grid
 * content and binds four message rows into _infoList. UpdateStoryChat hides every row, then fills
 * row j+1 from CStoryChat entry j. Rows with no entry stay hidden, and when none is filled the
 * empty-board panel replaces the scroll view. The other overrides are empty or only call the base
 * class.
 */
using GAME;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoardDlg : UIForm
{
	/// <summary>
	/// Widgets of one message row; UpdateStoryChat fills them, and the delete and text buttons
	/// carry the row's entry as data.
	/// </summary>
	public class BoardMessageInfo
	{
		public UIButtonEx _buttonDelete;

		public UILabel _labelLike;

		public UILabel _labelChar;

		public UILabel _labelTime;

		public UIButtonEx _buttonText;

		public UILabel _labelTextHello;

		public UILabel _labelComment;

		public UISprite _spriteFace;

		public UISprite _spriteNew;
	}

	private const string UI_NAME = "Board_New";

	private const string UI_CONTENT_NAME = "BoardMessage_New";

	private UIButtonEx _buttonRefresh;

	private UIButtonEx _buttonWrite;

	private UIToggle _toggleNew;

	private GameObject _goNewAvailable;

	private UILabel _labelNewComplete;

	private UIToggle _toggleMy;

	private GameObject _goMyAvailable;

	private UILabel _labelMyComplete;

	private GameObject _goIfNoBoardMessage;

	private UIButtonEx _buttonIfNoBoardMessageWrite;

	private UIButtonEx _buttonNextPage;

	private UIButtonEx _buttonPrevPage;

	private UILabel _labelPage;

	private UIScrollView _scrollView;

	private UIGrid _gridBoardMessage;

	private UIButton _buttonClose;

	/// <summary>
	/// Keyed 1 to 4 to match the row-name suffix; rows missing from the grid get no entry.
	/// </summary>
	private Dictionary<int, BoardDlg.BoardMessageInfo> _infoList = new Dictionary<int, BoardDlg.BoardMessageInfo>();

	/// <summary>
	/// Binding for this dialog happens in SetControl, so this override and the next two are empty.
	/// </summary>
	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{
		base.BindControl<UIButtonEx>(base.UIObject.transform, ref this._buttonRefresh, "Button_Refresh", 0);
		base.BindControl<UIButtonEx>(base.UIObject.transform, ref this._buttonWrite, "Button_Write", 0);
		// Both toggles live under the "Checkbox" child, and each must have an "Available" child.
		Transform transToggleNew = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Checkbox");
		base.BindControl<UIToggle>(transToggleNew, ref this._toggleNew, "Checkbox_New", 0);
		Transform transNewAvailable = NkUtil.GetChildNoRecursive(this._toggleNew.transform, "Available");
		this._goNewAvailable = transNewAvailable.gameObject;
		base.BindControl<UILabel>(transNewAvailable, ref this._labelNewComplete, "Label_Complete", 0);
		// The "Available" markers of both toggles start hidden.
		this._goNewAvailable.SetActive(false);
		base.BindControl<UIToggle>(transToggleNew, ref this._toggleMy, "Checkbox_My", 0);
		Transform transMyAvailable = NkUtil.GetChildNoRecursive(this._toggleMy.transform, "Available");
		this._goMyAvailable = transMyAvailable.gameObject;
		base.BindControl<UILabel>(transMyAvailable, ref this._labelMyComplete, "Label_Complete", 0);
		this._goMyAvailable.SetActive(false);
		Transform transIfNoBoardMessage = NkUtil.GetChildNoRecursive(base.UIObject.transform, "IfNoBoardMessage");
		this._goIfNoBoardMessage = transIfNoBoardMessage.gameObject;
		base.BindControl<UIButtonEx>(transIfNoBoardMessage, ref this._buttonIfNoBoardMessageWrite, "Button_Write", 0);
		Transform transPage = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Page");
		base.BindControl<UIButtonEx>(transPage, ref this._buttonNextPage, "Button_NextPage", 0);
		base.BindControl<UIButtonEx>(transPage, ref this._buttonPrevPage, "Button_PreviousPage", 0);
		base.BindControl<UILabel>(transPage, ref this._labelPage, "Label_Page", 0);
		base.BindControl<UIScrollView>(base.UIObject.transform, ref this._scrollView, "DragPanel", 0);
		base.BindControl<UIGrid>(this._scrollView.transform, ref this._gridBoardMessage, "Grid_BoardMessage", 0);
		Transform transWin = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Win");
		base.BindControl<UIButton>(transWin, ref this._buttonClose, "Button_Close", 0);
		// GameObject.Find only finds an active object with this name; EventDelegate resolves
		// handlers by method name, so the component needs methods with exactly these names.
		GameObject goUIEventFriend = GameObject.Find("UIEventFriend");
		MonoBehaviour UIEventFriend = goUIEventFriend.GetComponent<MonoBehaviour>();
		this._buttonRefresh.onClick.Add(new EventDelegate(UIEventFriend, "OnClickRefresh"));
		this._buttonWrite.onClick.Add(new EventDelegate(UIEventFriend, "OnClickWrite"));
		this._toggleNew.onChange.Add(new EventDelegate(UIEventFriend, "OnClickNew"));
		this._toggleMy.onChange.Add(new EventDelegate(UIEventFriend, "OnClickMy"));
		// The write button on the empty-board panel uses the same handler as the main write
		// button.
		this._buttonIfNoBoardMessageWrite.onClick.Add(new EventDelegate(UIEventFriend, "OnClickWrite"));
		this._buttonPrevPage.onClick.Add(new EventDelegate(UIEventFriend, "OnClickPrevious"));
		this._buttonNextPage.onClick.Add(new EventDelegate(UIEventFriend, "OnClickNext"));
		GameObject goUIEventCommon = GameObject.Find("UIEventCommon");
		MonoBehaviour UIEventCommon = goUIEventCommon.GetComponent<MonoBehaviour>();
		this._buttonClose.onClick.Add(new EventDelegate(UIEventCommon, "OnClickClose"));
		// The grid's content is unloaded and loaded again before the rows are looked up below.
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("Board_New", "Grid_BoardMessage");
		NrTSingleton<PrefabControlSettings>.Instance.Load("Board_New", "Grid_BoardMessage", string.Empty, false);
		this._infoList.Clear();
		for (int i = 0; i < 4; i++)
		{
			// D2 pads the number to two digits: i = 0 gives "BoardMessage_New01".
			string szBoardMessage = string.Format("{0}{1:D2}", "BoardMessage_New", i + 1);
			Transform transBoardMessage = NkUtil.GetChildNoRecursive(this._gridBoardMessage.transform, szBoardMessage);
			if (!(null == transBoardMessage))
			{
				BoardDlg.BoardMessageInfo info = new BoardDlg.BoardMessageInfo();
				base.BindControl<UIButtonEx>(transBoardMessage, ref info._buttonDelete, "Button_Delete", 0);
				Transform transLike = NkUtil.GetChildNoRecursive(transBoardMessage, "Like");
				base.BindControl<UILabel>(transLike, ref info._labelLike, "Label_Like", 0);
				base.BindControl<UILabel>(transBoardMessage, ref info._labelChar, "Label_Char", 0);
				base.BindControl<UILabel>(transBoardMessage, ref info._labelTime, "Label_Time", 0);
				base.BindControl<UIButtonEx>(transBoardMessage, ref info._buttonText, "Button_Text", 0);
				base.BindControl<UILabel>(info._buttonText.transform, ref info._labelTextHello, "Label_Text_Hello", 0);
				Transform transComment = NkUtil.GetChildNoRecursive(transBoardMessage, "Comment");
				base.BindControl<UILabel>(transComment, ref info._labelComment, "Label_Comment", 0);
				base.BindControl<UISprite>(transBoardMessage, ref info._spriteFace, "Sprite_Face", 0);
				base.BindControl<UISprite>(transBoardMessage, ref info._spriteNew, "Sprite_New", 0);
				info._buttonDelete.onClick.Add(new EventDelegate(UIEventFriend, "OnClickDelete"));
				info._buttonText.onClick.Add(new EventDelegate(UIEventFriend, "OnClickFriendWrite"));
				// The key is i + 1, one above the loop index.
				this._infoList.Add(i + 1, info);
			}
		}
	}

	public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public void UpdateStoryChat()
	{
		// Every row is hidden first, so rows without a valid entry stay hidden after the fill
		// pass.
		for (int i = 0; i < 4; i++)
		{
			string szBoardMessage = string.Format("{0}{1:D2}", "BoardMessage_New", i + 1);
			Transform transBoardMessage = NkUtil.GetChildNoRecursive(this._gridBoardMessage.transform, szBoardMessage);
			if (!(null == transBoardMessage))
			{
				transBoardMessage.gameObject.SetActive(false);
			}
		}
		int listCount = 0;
		for (int j = 0; j < 4; j++)
		{
			string szBoardMessage = string.Format("{0}{1:D2}", "BoardMessage_New", j + 1);
			Transform transBoardMessage = NkUtil.GetChildNoRecursive(this._gridBoardMessage.transform, szBoardMessage);
			if (!(null == transBoardMessage))
			{
				if (this._infoList.ContainsKey(j + 1))
				{
					// Row j+1 shows entry j; a null entry or a ChatID of 0 hides the row.
					CStoryChatInfo sChatInfo = NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo(j);
					BoardDlg.BoardMessageInfo info = this._infoList[j + 1];
					if (sChatInfo != null && sChatInfo.ChatID != 0L)
					{
						transBoardMessage.gameObject.SetActive(true);
						info._labelChar.text = sChatInfo.NickName;
						info._labelTextHello.text = sChatInfo.ChatMsg;
						DateTime time = PublicMethod.GetDueDate(sChatInfo.ChatTime);
						string format = ValtaNix.NTextManager.Instance.GetText("System", "465", string.Empty);
						string param = string.Empty;
						// The "System" 465 text is a format whose param1 to param4 become month,
						// day, hour and minute of the post time.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param, new object[]
						{
							format,
							"param1",
							time.Month,
							"param2",
							time.Day,
							"param3",
							time.Hour,
							"param4",
							time.Minute
						});
						info._labelTime.text = param;
						// N0 adds group separators, and "[-]" is appended after the number.
						info._labelComment.text = string.Format("{0:N0}[-]", sChatInfo.CommentCount);
						info._labelLike.text = string.Format("{0:N0}[-]", sChatInfo.LikeCount);
						// The new badge shows when the post is within 86400 of GetDueDay(0); for
						// an older post, only if it has comments and the latest comment is within
						// 86400.
						if (PublicMethod.GetDueDay(0L) - sChatInfo.ChatTime > 86400u)
						{
							if (sChatInfo.CommentCount > 0)
							{
								if (PublicMethod.GetDueDay(0L) - sChatInfo.LatelyCommentTime > 86400u)
								{
									info._spriteNew.gameObject.SetActive(false);
								}
								else
								{
									info._spriteNew.gameObject.SetActive(true);
								}
							}
							else
							{
								info._spriteNew.gameObject.SetActive(false);
							}
						}
						else
						{
							info._spriteNew.gameObject.SetActive(true);
						}
						// The delete button shows only when the post's nickname equals the current
						// character name.
						if (NrTSingleton<CUser>.Instance.CharName.Equals(sChatInfo.NickName))
						{
							info._buttonDelete.gameObject.SetActive(true);
						}
						else
						{
							info._buttonDelete.gameObject.SetActive(false);
						}
						info._buttonDelete.data = sChatInfo;
						info._buttonText.data = sChatInfo;
						listCount++;
					}
					else
					{
						transBoardMessage.gameObject.SetActive(false);
					}
				}
			}
		}
		// With at least one filled row, the scroll view shows and the grid is repositioned;
		// otherwise the empty-board panel is shown.
		if (0 < listCount)
		{
			this._scrollView.gameObject.SetActive(true);
			this._goIfNoBoardMessage.SetActive(false);
			this._gridBoardMessage.Reposition();
		}
		else
		{
			this._scrollView.gameObject.SetActive(false);
			this._goIfNoBoardMessage.SetActive(true);
		}
		// The page label shows CStoryChat's current page with group separators.
		this._labelPage.text = string.Format("{0:N0}[-]", NrTSingleton<CStoryChat>.Instance.Page);
	}
}
