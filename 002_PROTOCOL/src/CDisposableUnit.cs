/*
 * Holds a unit kind and level pair, set once at construction.
 */
using UnityEngine;

using PROTOCOL;
using PROTOCOL.GAME;

public class CDisposableUnit
{
	public int m_kind;

	public int m_level;

	public CDisposableUnit(int kind, int level)
	{
		m_kind = kind;
		m_level = level;
	}
}
