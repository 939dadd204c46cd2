/// <summary>
/// Predicate type that takes a cell's x and y and returns true or false.
/// </summary>
public delegate bool CellCheckFuncDelegate(int x, int y);
