/*
 * Builds and refreshes a board dialog that shows one owner's story post at the top of a grid, with
 * friends' comments listed below it. SetControl binds the scroll view, grid, title and close
 * button, and destroys any rows already in the grid. It then instantiates one owner row from a
 * prefab and wires its buttons to handlers found on scene objects by name. UpdateStoryComment
 * reads the owner info and the comment list from the CStoryChat singleton, fills the owner row,
 * and sorts the comments newest first. It fills one comment row per comment, keyed by a 1-based
 * index and created on demand, so SetControl has to run before any refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using ValtaNix;


public class BoardFriendDlg : UIForm
{
	private const string UI_NAME = "Board_Friend_New";
	/// <summary>
	/// Prefab names under the "Interface/" folder; they also become the GameObject names, and
	/// comment rows add a two-digit index suffix.
	/// </summary>
	private const string UI_CONTENT_ME_NAME = "BoardMessage_small_Me_New";
	private const string UI_CONTENT_OTHER_NAME = "BoardMessage_small_Other_New";

	private UIScrollView _scrollView = null;		
	/// <summary>
	/// Parent of the owner row and of every comment row; its cellHeight sets the vertical spacing
	/// of comment rows.
	/// </summary>
	private UIGrid _gridBoardMessageSmall = null;

	private UILabel _labelTitle = null;
	private UIButtonEx _buttonClose = null;


	/// <summary>
	/// Control references of the single owner row, filled by SetControl; they stay null if the
	/// owner prefab fails to load or instantiate.
	/// </summary>
	public class BoardMessageSmallMeInfo
	{
		public UILabel	_labelTextMain = null;
		public UILabel	_labelChar = null;
		public UILabel	_labelTime = null;
		public UISprite	_spriteFace = null;
		public UIButtonEx _buttonComment = null;
		public UILabel _labelComment = null;	
		public UIButtonEx _buttonLike = null;
		public UILabel _labelLike = null;
	}
	private BoardMessageSmallMeInfo _smallMeInfo = new BoardMessageSmallMeInfo();
 
	/// <summary>
	/// Control references of one comment row; _go is the row root, which is shown or hidden as a
	/// whole.
	/// </summary>
	public class BoardMessageSmallOtherInfo
	{
		public GameObject _go = null;
		public UIButtonEx _butonDelete = null;
		public UILabel	_labelTextMain = null;
		public UILabel	_labelChar = null;
		public UILabel	_labelTime = null;
		public UISprite	_spriteFace = null;
	}
	/// <summary>
	/// Comment rows keyed by display index starting at 1; slot 0 is left to the owner row, which
	/// sits at local position zero.
	/// </summary>
	private Dictionary<int, BoardMessageSmallOtherInfo> _smallOtherInfoList = new Dictionary<int, BoardMessageSmallOtherInfo>();


	/// <summary>
	/// Left empty; this dialog binds its controls and events in SetControl instead.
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
	
	//  override SetControl : 이 데이터들의 값을 초기화 해줍니다.
	public override void SetControl()
	{
		BindControl( UIObject.transform,			ref _scrollView,	"TextPanel" );
		BindControl( _scrollView.transform,			ref _gridBoardMessageSmall,	"Grid_BoardMessage_small" );

		Transform trTitle = NkUtil.GetChildNoRecursive( UIObject.transform, "Title" );		
		BindControl( trTitle,			ref _labelTitle, 	"Label_Title" );

        Transform trWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(trWin, ref _buttonClose, "CloseButton");

		// Unity destroys objects at the end of the frame, so GetChild(index) stays valid while
		// this loop runs; SetActive(false) hides each old row at once.
		int childCount = _gridBoardMessageSmall.transform.childCount;
        Transform trChild = _gridBoardMessageSmall.transform;
		for( int index = 0; index < childCount ; ++index )
		{
			Transform oldChild = trChild.GetChild(index);
			if( null == oldChild)
			{
				continue;
			}

			oldChild.gameObject.SetActive(false);
			GameObject.DestroyObject( oldChild.gameObject );
		}

		string prefabName = string.Format("Interface/{0}", UI_CONTENT_ME_NAME);
		// Load_Non_Instantiate returns the prefab asset, and Instantiate creates the actual row;
		// if either step fails, nothing in this branch runs.
		UnityEngine.Object oLoad = Load_Non_Instantiate(prefabName, "UI Root (2D)");
		if( null != oLoad)
		{
			GameObject cloneGoMe = GameObject.Instantiate(oLoad) as GameObject;
			if( null != cloneGoMe)
			{
				Vector3 position = Vector3.zero;
				
				// The owner row takes the grid's scale and sits at the grid origin, the slot above
				// comment row 1.
				cloneGoMe.transform.parent = _gridBoardMessageSmall.transform;
				cloneGoMe.transform.localScale = _gridBoardMessageSmall.transform.localScale;
				cloneGoMe.transform.localPosition = position;
                cloneGoMe.name = UI_CONTENT_ME_NAME;
				cloneGoMe.SetActive(true);

				BindControl( cloneGoMe.transform,	ref _smallMeInfo._labelTextMain, 	"Label_Text_Main" );
				BindControl( cloneGoMe.transform,	ref _smallMeInfo._labelChar, 	"Label_Char" );
				BindControl( cloneGoMe.transform,	ref _smallMeInfo._labelTime, 	"Label_Time" );
				BindControl( cloneGoMe.transform,	ref _smallMeInfo._spriteFace, 	"Sprite_Face" );
				BindControl( cloneGoMe.transform,	ref _smallMeInfo._buttonComment, 	"Button_Comment" );
				BindControl( cloneGoMe.transform,	ref _smallMeInfo._labelComment, 	"Label_Comment" );
				BindControl( cloneGoMe.transform,	ref _smallMeInfo._buttonLike, 	"Button_Like" );
				BindControl( cloneGoMe.transform,	ref _smallMeInfo._labelLike, 	"Label_Like" );


				// Handlers are attached by method name through EventDelegate on the first
				// MonoBehaviour of the scene object "UIEventFriend".
				GameObject goMainFriend = GameObject.Find( "UIEventFriend" );
				MonoBehaviour mainFriend = goMainFriend.GetComponent<MonoBehaviour>();			
				_smallMeInfo._buttonComment.onClick.Add( new EventDelegate( mainFriend, "OnClickWriteFriend" ));		
				_smallMeInfo._buttonLike.onClick.Add( new EventDelegate( mainFriend, "OnClickLike" ));		


				// The close button is wired inside this branch, so it gets its handler only when
				// the owner row was created.
				GameObject goCommon = GameObject.Find( "UIEventCommon" );
				MonoBehaviour common = goCommon.GetComponent<MonoBehaviour>();			
				_buttonClose.onClick.Add( new EventDelegate( common, "OnClickClose" ));		

			}
		}

		// The old rows were destroyed above, so their stale references are dropped here, and
		// GetSmallOtherInfo builds fresh rows on the next refresh.
		_smallOtherInfoList.Clear();	
	}

	public override void Update()
	{

	}

	//  override Open : UIObject(UI 오브젝트)를 OPen해줍니다.
	public override void Open()
	{
		base.Open();
	}

	//  override Close : UIObject(UI 오브젝트)를 Close해줍니다.
	public override void Close()
	{
		base.Close();
	} 

	public override void Hide ()
	{
		base.Hide ();
	}

	public override void Show ()
	{
		base.Show ();
	}


	/// <summary>
	/// Creates comment row number index. For example, with index 3 and cellHeight 100 the row goes
	/// to y = -300 and is named BoardMessage_small_Other_New03. It returns without adding an entry
	/// if the prefab fails to load or instantiate, and it replaces any existing dictionary entry
	/// for that index.
	/// </summary>
	void AddSmallOtherInfo(int index)
	{
		string format = string.Format("Interface/{0}", UI_CONTENT_OTHER_NAME);
		UnityEngine.Object oLoad = Load_Non_Instantiate(format, "UI Root (2D)");
		if( null == oLoad)
		{		
			return;
		}
			
		GameObject cloneGoMe = GameObject.Instantiate(oLoad) as GameObject;
		if( null == cloneGoMe)
		{		
			return;
		}

		Vector3 position = Vector3.zero;
		position.y = -index * _gridBoardMessageSmall.cellHeight;
		
		cloneGoMe.transform.parent = _gridBoardMessageSmall.transform;
		cloneGoMe.transform.localScale = _gridBoardMessageSmall.transform.localScale;
		cloneGoMe.transform.localPosition = position;
		cloneGoMe.name = string.Format("{0}{1:D2}", UI_CONTENT_OTHER_NAME, index);
		cloneGoMe.SetActive(true);

		BoardMessageSmallOtherInfo pitem = new BoardMessageSmallOtherInfo();	
		pitem._go = cloneGoMe;
		BindControl( cloneGoMe.transform,	ref pitem._butonDelete, 	"Button_Delete" );
		BindControl( cloneGoMe.transform,	ref pitem._labelTextMain, 	"Label_Text_Main" );
		BindControl( cloneGoMe.transform,	ref pitem._labelChar, 	"Label_Char" );
		BindControl( cloneGoMe.transform,	ref pitem._labelTime, 	"Label_Time" );
		BindControl( cloneGoMe.transform,	ref pitem._spriteFace, 	"Sprite_Face" );

		GameObject goMain = GameObject.Find( "UIEventFriend" );
		MonoBehaviour mainFriend = goMain.GetComponent<MonoBehaviour>();			
		pitem._butonDelete.onClick.Add( new EventDelegate( mainFriend, "OnClickFriendDelete" ));		

		if( _smallOtherInfoList.ContainsKey(index))
		{
			_smallOtherInfoList.Remove(index);
		}
		_smallOtherInfoList.Add(index, pitem);	
	}

	/// <summary>
	/// Returns the row for index, creating it on first use; later refreshes reuse the same row
	/// objects.
	/// </summary>
	BoardMessageSmallOtherInfo GetSmallOtherInfo(int index)
	{		
		if( !_smallOtherInfoList.ContainsKey(index))
		{
			AddSmallOtherInfo(index);
		}
			
		return _smallOtherInfoList[index];
	}

	public void UpdateStoryComment()
	{
		CStoryComment_OwnerInfo owner = new CStoryComment_OwnerInfo();

		owner = NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();

		// When there is no owner info, the owner row and title keep whatever they showed before.
		if( owner != null )
		{			
			string text = ValtaNix.NTextManager.Instance.GetText("Interface", "197");
			string _param = string.Empty; 
			// ReplaceParam writes the text template, with "param1" replaced by the owner's
			// nickname, into _param.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _param, text, "param1", owner.NickName);
			_labelTitle.text = _param;


			_smallMeInfo._labelChar.text = owner.NickName;

			// The stored chat time is converted to a DateTime, and only month, day, hour and
			// minute are put into the time template.
			DateTime dt = PublicMethod.GetDueDate(owner.ChatTime);	
            text = ValtaNix.NTextManager.Instance.GetText("System", "465");
			_param = string.Empty; 
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _param, text, "param1", dt.Month, "param2",dt.Day,"param3",dt.Hour,"param4",dt.Minute);
			_smallMeInfo._labelTime.text =  _param;
			// N0 adds group separators with no decimals (12345 becomes 12,345 in an English
			// culture); "[-]" is the NGUI tag that ends a color run.
			_smallMeInfo._labelLike.text = string.Format("{0:N0}[-]",owner.LikeCount);
			_smallMeInfo._labelComment.text = string.Format("{0:N0}[-]",owner.CommentCount);
			_smallMeInfo._labelTextMain.text = owner.ChatMsg;
		}

		
		// 친구 메세지 
		Dictionary<long, CStoryComment> dicItem = NrTSingleton<CStoryChat>.Instance.GetStoryCommentList();
		// The comments are copied from the dictionary into a list so they can be sorted.
		List<CStoryComment> listComment = new List<CStoryComment>();
		foreach( CStoryComment friend in dicItem.Values )
		{
			listComment.Add(friend);
		}
		listComment.Sort (_sort_commenttime);

		// Numbering starts at 1 because position 0 belongs to the owner row.
		int index = 1;
		BoardMessageSmallOtherInfo smallItem = null;
		foreach( CStoryComment smal in listComment )
		{			
			smallItem = GetSmallOtherInfo(index);
			if( null == smallItem)
			{
				continue;
			}

			// A comment with CommentID 0 hides its row but still uses up an index.
			if( smal.CommentID != 0)
			{
				smallItem._go.SetActive(true);
				smallItem._labelChar.text = smal.NickName;
				smallItem._labelTextMain.text = smal.CommentMsg;

				DateTime dt = PublicMethod.GetDueDate(smal.CommentTime);		
                string text = ValtaNix.NTextManager.Instance.GetText("System", "465");
				string _param = string.Empty; 
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _param, text, "param1", dt.Month, "param2",dt.Day,"param3",dt.Hour,"param4",dt.Minute);
				smallItem._labelTime.text =  _param;

				// The delete button shows only on comments whose nickname matches the current
				// user's character name.
				if( smal.NickName == NrTSingleton<CUser>.Instance.CharName )
				{
					smallItem._butonDelete.gameObject.SetActive(true);
				}
				else
				{				
					smallItem._butonDelete.gameObject.SetActive(false);
				}
			}
			else
			{
				smallItem._go.SetActive(false);
			}
				// The comment object is stored as the delete button's data for the click handler
				// to read.
				smallItem._butonDelete.data = smal;
			index++;
		}


		// Hides rows left over from an earlier refresh that had more comments. For example, if
		// rows 1 to 5 exist and only 3 comments arrive, index is 4 here, so rows 4 and 5 are
		// hidden.
		for( int i = index ; i <= _smallOtherInfoList.Count ; ++i )
		{
			smallItem = GetSmallOtherInfo(i);
			if( null == smallItem)
			{
				continue;
			}

			smallItem._go.SetActive(false);
		}

		// The like button is visible only when CanLike equals 1.
		if(1==NrTSingleton<CStoryChat>.Instance.CanLike)
		{
			_smallMeInfo._buttonLike.gameObject.SetActive(true);
		}
		else
		{
			_smallMeInfo._buttonLike.gameObject.SetActive(false);
		}


		// Reposition lays out the grid's children again, and ResetPosition scrolls the view back
		// to its start.
		_gridBoardMessageSmall.Reposition();		
		_scrollView.ResetPosition();
	}

	/// <summary>
	/// Comparator for newest first. A later CommentTime sorts earlier (200 comes before 100); when
	/// the times are equal, the smaller CommentID comes first.
	/// </summary>
	int _sort_commenttime( CStoryComment _comment1, CStoryComment _comment2 )
	{
		if(  _comment1.CommentTime > _comment2.CommentTime )
		{
			return -1;
		}
		
		if(  _comment1.CommentTime < _comment2.CommentTime )
		{
			return 1;
		}
		
		if(  _comment1.CommentID < _comment2.CommentID )
		{
			return -1;
		}
		
		return 1;
	}
}
