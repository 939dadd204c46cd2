using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Per-id texture caches for guild and user portraits downloaded from PortraitURL.
/// </summary>
public class PortraitManager : NrTSingleton<PortraitManager>
{
    public delegate void PortraitCallback(long id, Texture texture, bool error);



	Dictionary<long, Texture>	_listGuildPortrait = new Dictionary<long, Texture>();
	Dictionary<long, Texture>	_listUserPortrait  = new Dictionary<long, Texture>();

	private PortraitManager() {}

	public bool Initialize()
	{
		RPU.Service.SetDefaultService(RPU.WWWMode.HTTP, NBuildSettings.Instance.GetApplier<BS_ProjectTT>().PortraitURL);
		return true;
	}

	#region GUILD

	/// <summary>
	/// On a cache miss only the download callback gets the result; caching it is up to the caller
	/// through AddGuildPortrait.
	/// </summary>
	public void		SetGuildPortrait		(long guildID, RPU.WWWDownloadCallback callback, PortraitCallback portraitCallback)
	{
		if(null == GetGuildPortrait(guildID))
		{
			RPU.Service.LoadAsyncFromPureWeb(GlobalFunc.GetGuildPortraitURL(guildID), callback, RPU.AssetCacheGroup.PATCH);
		}
		else if(portraitCallback != null)
		{
			portraitCallback(guildID, GetGuildPortrait(guildID), false);
		}
	}

	/// <summary>
	/// Drops the cached texture and downloads again; portraitCallBack is not used.
	/// </summary>
	public void		RefreshGuildPortrait		(long guildID, RPU.WWWDownloadCallback callback, PortraitCallback portraitCallBack)
	{
		_listGuildPortrait.Remove(guildID);
		RPU.Service.LoadAsyncFromPureWeb(GlobalFunc.GetGuildPortraitURL(guildID), callback, RPU.AssetCacheGroup.PATCH);
	}



	/// <summary>
	/// Ignores ids of zero or below and null textures; a new texture replaces any earlier one.
	/// </summary>
	public void		AddGuildPortrait		(long guildID, Texture texture)
	{
		if(0 >= guildID)		return;
		if(null == texture)		return;

		if(_listGuildPortrait.ContainsKey(guildID))
		{
			_listGuildPortrait.Remove(guildID);
		}

		_listGuildPortrait.Add(guildID, texture);
	}

	Texture		GetGuildPortrait		(long guildID)
	{
		if(false == _listGuildPortrait.ContainsKey(guildID))
			return null;

		return _listGuildPortrait[guildID];
	}

	#endregion

	#region USER

	/// <summary>
	/// Same rules as the guild path, keyed by user id.
	/// </summary>
	public void		SetUserPortrait			(long userID, RPU.WWWDownloadCallback callback, PortraitCallback portraitCallback)
	{
		if(null == GetUserPortrait(userID))
		{
			RPU.Service.LoadAsyncFromPureWeb(GlobalFunc.GetUserPortraitURL(userID) , callback, RPU.AssetCacheGroup.PATCH);
		}
		else if(portraitCallback != null)
		{
			portraitCallback(userID, GetUserPortrait(userID), false);
		}
	}

	public void		 RefreshUserPortrait		(long userID, RPU.WWWDownloadCallback callback, PortraitCallback portraitCallBack)
	{
		_listUserPortrait.Remove(userID);
		RPU.Service.LoadAsyncFromPureWeb(GlobalFunc.GetUserPortraitURL(userID) , callback, RPU.AssetCacheGroup.PATCH);
	}

	public void		AddUserPortrait			(long userID, Texture texture)
	{
		if(0 >= userID)			return;
		if(null == texture)		return;

		if(_listUserPortrait.ContainsKey(userID))
		{
			_listUserPortrait.Remove(userID);
		}

		_listUserPortrait.Add(userID, texture);
	}

	/// <summary>
	/// Clears the user cache only; guild portraits are untouched.
	/// </summary>
	public void		RemovePortrait			(long userID)
	{
		if(_listUserPortrait.ContainsKey(userID))
		{
			_listUserPortrait.Remove(userID);
		}
	}

	Texture		GetUserPortrait			(long userID)
	{
		if(false == _listUserPortrait.ContainsKey(userID))
			return null;

		return _listUserPortrait[userID];
	}

	public void ClearAll() 
	{
		_listGuildPortrait.Clear();
		_listUserPortrait.Clear();
	}

	#endregion
}
