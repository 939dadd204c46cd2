/*
 * Callback taking one message string and returning nothing.
 */
namespace ValtaNix
{
	public delegate void delegateOutput(string msg);
}
