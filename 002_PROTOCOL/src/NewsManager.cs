using System.Collections.Generic;

/// <summary>
/// The news the packet handlers post (ranking changes, first buildings, new generals, ...). They
/// wait in the order they came and are shown one by one from the territory's update, while no
/// loading screen or NPC guide is up.
/// </summary>
public class NewsManager : NrTSingleton<NewsManager>
{
	Queue<News> newsQueue = new Queue<News>();
	News current = null;

	NewsManager()
	{
	}

	public void Add(News news)
	{
		newsQueue.Enqueue(news);
	}

	/// <summary>
	/// True while a news item is on screen.
	/// </summary>
	public bool isActive()
	{
		return null != current;
	}

	public void Update()
	{
		if (null != current)
		{
			if (current.IsShowing())
				return;
			current = null;
		}

		if (0 >= newsQueue.Count)
			return;

		LoadingDlg loadingUI = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");
		if (null != loadingUI && loadingUI.IsShow())
			return;

		if (NrTSingleton<NpcGuide>.Instance.IsUse)
			return;

		// An item with nothing to show is dropped and the next one tried at once.
		while (null == current && 0 < newsQueue.Count)
		{
			News news = newsQueue.Dequeue();
			if (news.Show())
				current = news;
		}
	}
}
