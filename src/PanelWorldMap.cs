/*
 * Shows a grid of world map tiles, one cell per coordinate in a fixed range, marking which tiles
 * exist, how many players each holds and which one is the account's current room. Start publishes
 * the instance and hides the panel. Refresh rebuilds the cells, using the helper methods to name
 * each tile, look up its player counter and check the name against the enabled tile list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class PanelWorldMap : PanelBase
{
	public static PanelWorldMap Instance;
	public GameObject goGridLayout;
	
	/// <summary>
	/// Tile range: x from -2 to 2 and y from 0 to 3, both inclusive in Refresh, giving 5 by 4 = 20
	/// cells.
	/// </summary>
	private int MIN_MAP_CELL_X = -2;
	private int MAX_MAP_CELL_X = 2;
	private int MIN_MAP_CELL_Y = 0;
	private int MAX_MAP_CELL_Y = 3;

	private List<string> ENABLED_MAP_TILES_NAMES_LIST = new List<string>()
	{
		"Map_-2_0",
		"Map_-1_0",
		"Map_0_0",
		"Map_1_0",
		"Map_2_0",
		"Map_-2_1",
		"Map_-1_1",
		"Map_0_1",
		"Map_0_2",
		"Map_0_3"
	};

	private void Start()
	{
		Instance = this;
		
		Hide();
	}

	private void Update()
	{
	}

	public void Refresh()
	{
		if (this.goGridLayout != null)
		{
			UtilsUnity.DeleteAllChildren(goGridLayout);

			GridLayoutGroup grid = goGridLayout.GetComponentInChildren<GridLayoutGroup>();
			// The column count is the width of the x range, 2 + 2 + 1 = 5, so each grid row holds
			// the cells of one y value.
			int iMapXTotal = Math.Abs(MIN_MAP_CELL_X) + Math.Abs(MAX_MAP_CELL_X) + 1;
			int iMapYTotal = Math.Abs(MIN_MAP_CELL_Y) + Math.Abs(MAX_MAP_CELL_Y);

			grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount; // Each line contains only the cells for 1 tile (MAP X)
			grid.constraintCount = iMapXTotal;
			
			// Y runs from the top down, so the highest row is placed first in the grid.
			for (int iCoordY = MAX_MAP_CELL_Y; iCoordY >= MIN_MAP_CELL_Y; iCoordY--)
			{
				for (int iCoordX = MIN_MAP_CELL_X; iCoordX <= MAX_MAP_CELL_X; iCoordX++)
				{
					GameObject goCell = GameObject.Instantiate(RessourcesManager.Main.UICellWorldMap);

					string worldName = "Map";

					bool exists = this.IsSceneExists(worldName, iCoordX, iCoordY);


					int counter = this.GetPlayersCounterFromMap(worldName, iCoordX, iCoordY);
					string mapName = this.GetMapNameFromCoordinates(worldName, iCoordX, iCoordY);
					bool isPlayerMap = mapName == Engine.GetAccount().roomName;
					goCell.GetComponent<UICellMap>().Setup(worldName, iCoordX, iCoordY, 
						exists, 
						counter,
						isPlayerMap
					);

					goCell.transform.SetParent(goGridLayout.transform);
					goCell.transform.localScale = new Vector3(1, 1, 1);
				}
			}

		}
	}
	/// <summary>
	/// Joins world and coordinates with underscores, e.g. ("Map", -1, 0) gives "Map_-1_0"; the same
	/// format is matched against the enabled list, the player counters and the account's room name.
	/// </summary>
	public string GetMapNameFromCoordinates(string worldName, int tileX, int tileY)
	{
		return string.Format("{0}_{1}_{2}",
			worldName,
			tileX,
			tileY
		);
	}

	/// <summary>
	/// Returns 0 when Engine.Main has no counter entry for the tile's name.
	/// </summary>
	public int GetPlayersCounterFromMap(string worldName, int tileX, int tileY)
	{
		string mapName = this.GetMapNameFromCoordinates(worldName, tileX, tileY);

		var mapItem = Engine.Main.mapPlayersCounters.Find(item => item.MapName == mapName);
		if(mapItem != null)
		{
			return mapItem.counter;
		}

		return 0;
	}

	public bool IsSceneExists(string worldName, int tileX, int tileY)
	{
		string mapName = this.GetMapNameFromCoordinates(worldName, tileX, tileY);

		if(ENABLED_MAP_TILES_NAMES_LIST.Contains(mapName))
		{
			return true;
		}
		return false;
	}
}
