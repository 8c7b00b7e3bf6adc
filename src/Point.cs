/*
 * A plain value pair of integer x and y grid coordinates.
 */
using UnityEngine;

public struct Point
{
	public int x, y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
