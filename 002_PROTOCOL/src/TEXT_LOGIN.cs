/// <summary>
/// Ids of the login texts (text table "systemlogin") that LoginStageWorker reads by name.
/// </summary>
public enum TEXT_LOGIN
{
	internet_connect_state = 10,
	close = 11,
}
