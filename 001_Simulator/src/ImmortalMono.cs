using UnityEngine;

/// <summary>
/// The one game object that lives for the whole run: services that must outlive the stages (the
/// resource service's RPUMono) hang their components on it. Made on first use.
/// </summary>
public static class ImmortalMono
{
	static GameObject _gameObject = null;

	public static GameObject gameObject
	{
		get
		{
			if (_gameObject == null)
			{
				_gameObject = new GameObject("@ImmortalMono");
				Object.DontDestroyOnLoad(_gameObject);
			}
			return _gameObject;
		}
	}
}
