/// <summary>
/// CUser.UserStatus: 100 while the user has no nickname yet (a refugee, whose name is not
/// shown); setting the nickname makes it 0.
/// </summary>
public enum USER_STATUS
{
	NICKNAME_EMPTY = 100,
	REFUGEE = NICKNAME_EMPTY,
}
