/*
 * Keeps a static list of enabled marks, so GetTileList returns the tiles that currently carry a
 * visible mark.
 */
using UnityEngine;
using System.Collections.Generic;


public class TileMoveableMark : MonoBehaviour
{
	public TileObject m_TileObject;

	public static List<TileMoveableMark> m_List = new List<TileMoveableMark>();

	public static List<TileObject> GetTileList()
	{
		var _list = new List<TileObject>();

		for (int _loop = 0; _loop < m_List.Count; _loop++)
		{
			_list.Add(m_List[_loop].m_TileObject);
		}
		
		return _list;
	}

	void OnEnable()
	{
		m_List.Add(this);
	}



	void OnDisable()
	{
		m_List.Remove(this);
	}


}
