// Stand-in for NGUI's UITextList: a scrolling list of text lines; it holds the lines added.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public UIProgressBar scrollBar;

	readonly List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text);
	}

	public void Clear()
	{
		mParagraphs.Clear();
	}
}
