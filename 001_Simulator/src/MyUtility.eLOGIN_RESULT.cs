/// <summary>
/// Login outcomes stored in one byte; R_SUCCESS is zero, and the other values mean retry or
/// blocked.
/// </summary>
public enum eLOGIN_RESULT : byte
{
	R_SUCCESS,
	R_RETRY_LOGIN,
	R_RETRY_CONNECT,
	R_LOGIN_BLOCKED
}
