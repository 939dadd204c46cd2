/*
 * A state run against its container; Execute returns a bool.
 */
namespace WelmeVel.Framework.ActiveState
{
	public interface IActiveState
	{
		bool Execute(IActiveStateContainer asc);
	}
}
