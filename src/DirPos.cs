/*
 * Board position with a direction, compared by value: two instances are equal when x, y and
 * direction all match.
 */
using System;

public class DirPos
{
	public int x;
	public int y;

	public BoardDirection m_Dir = BoardDirection.none;

	public DirPos() {}

	public DirPos(int x, int y, BoardDirection _dir)
	{
		this.x = x;
		this.y = y;

		m_Dir = _dir;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		var other = obj as DirPos;

		if ((object)other == null)
			return false;
		
		return x == other.x && y == other.y && m_Dir == other.m_Dir;
	}

	/// <summary>
	/// Casting to object avoids calling this operator again; two nulls are equal.
	/// </summary>
	public static bool operator ==(DirPos a, DirPos b)
	{
		if ((object)a == null)
			return (object)b == null;

		return a.Equals(b);
	}

	public static bool operator !=(DirPos a, DirPos b)
	{
		return !(a == b);
	}
}
