/*
 * Shows a rolling log of up to Capacity tag/text lines in a grid. Init clones the grid's first
 * child into a pool of hidden, empty rows, which needs LogGrid to have been bound first;
 * SetLineData then fills and shows rows in order. Once every row is used, each new entry shifts
 * all text up one row, dropping the oldest, and lands in the last row.
 */
using System;
using UnityEngine;

public class GMLogDlg : UIForm
{
    private const string GM_LOGMENU_NAME = "gm_log";
    private const string GM_LOGGRID_NAME = "ChatGrid";
    private const string GM_LOGCONTENT_NAME = "ChatContent_New2";
    /// <summary>
    /// Sets both the pool size and the point at which SetLineData starts shifting rows.
    /// </summary>
    private const int   Capacity = 50;
    UnityEngine.GameObject[]    LinePool = new GameObject[Capacity];

    UIButton    CloseButton;
    UIGrid      LogGrid;
    /// <summary>
    /// Index of the next row to fill, from 0 up to Capacity.
    /// </summary>
    int         iCurrentGridIdx = 0;

    public GMLogDlg() { }

    /// <summary>
    /// 영구 배치될 객체에 대한 처리
    /// - 초기화에 필요한 비용이 높은 녀석들에 대한 초기화 처리
    /// </summary>
    public override void Init() 
    {
        for( int i = 0; i < Capacity; i++ )
        {
            InitializeLine( i );
        }
    }

    public override void Open() 
    {
        base.Open();
    }

    public override void Close() 
    {
        base.Close();
    }

    /// <summary>
    /// Binding 처리
    /// </summary>
    public override void BindUIControls()
    {
        this.BindControl<UIButton>( UIObject.transform, ref CloseButton, "CloseButton", 0 );
        this.BindControl<UIGrid>( UIObject.transform, ref LogGrid, GM_LOGGRID_NAME, 0 );
    }

    #region 버튼 처리
    public override void BindUIEvents()
    {
        BindEvent(CloseButton, OnClickUIClose);
    }

    private void OnClickUIClose()
    {
        this.Owner.CloseUIForm<GMLogDlg>(GM_LOGMENU_NAME);
    }
    #endregion

    public void InitializeLine( int iIdx )
    {
        GameObject kNewLine = null;
        if( LogGrid.gameObject.transform.GetChild(0) != null )
        {
            // The grid's first child is the template, so every clone has its Label_chat and
            // Label_name children.
            kNewLine = UnityEngine.Object.Instantiate( LogGrid.gameObject.transform.GetChild(0).gameObject ) as GameObject;
            LinePool[ iIdx ] = kNewLine;
        }
        else return;

        kNewLine.transform.parent = LogGrid.transform;
        kNewLine.transform.localScale = LogGrid.transform.localScale;

        int iSibilingIdx = LogGrid.transform.childCount;
        kNewLine.name = string.Format( "{0}_{1:D2}", GM_LOGCONTENT_NAME, iIdx );

        UILabel kLabelChat = UITool.GetControl<UILabel>( kNewLine, "Label_chat" );
        UILabel kLabelName = UITool.GetControl<UILabel>( kNewLine, "Label_name" );
        kLabelChat.text = string.Empty;
        kLabelName.text = string.Empty;

        // Rows start hidden so only rows that hold an entry are shown.
        kNewLine.SetActive( false );
    }

    public void SetLineData( string strTag, string strData )
    {
        UILabel kLabelChat = null;
        UILabel kLabelName = null;
        UILabel kPrevLabelChat = null;
        UILabel kPrevLabelName = null;

        // Example with Capacity 50: the index is 50, row 1 is copied into row 0 and so on up to
        // row 49 into row 48, the index drops to 49, the entry is written to row 49, and the index
        // returns to 50.
        if( iCurrentGridIdx == Capacity )
        {
            for( int i = 1; i < LinePool.Length; i++ )
            {
                kLabelChat = UITool.GetControl<UILabel>( LinePool[ i ], "Label_chat" );
                kLabelName = UITool.GetControl<UILabel>( LinePool[ i ], "Label_name" );

                kPrevLabelChat = UITool.GetControl<UILabel>( LinePool[ i - 1 ], "Label_chat" );
                kPrevLabelName = UITool.GetControl<UILabel>( LinePool[ i - 1 ], "Label_name" );

                kPrevLabelChat.text = kLabelChat.text;
                kPrevLabelName.text = kLabelName.text;
            }

            --iCurrentGridIdx;
        }

        kPrevLabelChat = UITool.GetControl<UILabel>( LinePool[ iCurrentGridIdx ], "Label_chat" );
        kPrevLabelName = UITool.GetControl<UILabel>( LinePool[ iCurrentGridIdx ], "Label_name" );
        kPrevLabelName.text = strTag;
        kPrevLabelChat.text = strData;

        // Only the first fill of a row changes its visibility; shifted rows are already active.
        LinePool[ iCurrentGridIdx ].SetActive( true );

        ++iCurrentGridIdx;
    }
}
