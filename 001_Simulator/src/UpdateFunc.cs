/// <summary>
/// Parameterless callback returning nothing, for code to run on each update.
/// </summary>
public delegate void UpdateFunc();
