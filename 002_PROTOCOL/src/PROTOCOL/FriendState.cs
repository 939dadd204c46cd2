namespace PROTOCOL
{
	/// <summary>
	/// GS_FRIEND_RECOMMEND_SET_REQ.Status: 1 recommends (from -> to), 2 accepts (to -> from), as the
	/// numbers UIEventFriend sends.
	/// </summary>
	public enum FriendState
	{
		APPLY = 1,
		ACCEPT = 2,
	}
}
