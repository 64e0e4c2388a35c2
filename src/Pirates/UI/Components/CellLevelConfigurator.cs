/*
 * Holds a fixed table that maps each level to a map of cell id to cell state, filled once by
 * Config. GetCellsMapByLevel and Get read that table. Unknown levels yield an empty map, and
 * unknown cells yield a fresh placeholder with id -1 and state Unknown, so callers never get a
 * missing-key exception.
 */
using System.Collections.Generic;
using MVC.Configurations;
using Context;

namespace Pirates.UI.Components
{
	public class CellLevelConfigurator : IConfigurable
	{
		/// <summary>
		/// Keyed by level, then by cell id; inner maps are shared between levels, so they must not
		/// be edited through one level.
		/// </summary>
		private Dictionary<int, Dictionary<int, CellInfo>> _levelCells=new Dictionary<int, Dictionary<int, CellInfo>>();

		public CellLevelConfigurator ()
		{
		}

		public void Config(IContext context)
		{
			var firstZoneCells = new Dictionary<int, CellInfo> 
			{ 
				{1, new CellInfo {id = 1, state = CellState.Active, }}, 
				{2, new CellInfo {id = 2, state = CellState.UnActive, }}, 
				{3, new CellInfo {id = 3, state = CellState.UnActive, }}, 
				{4, new CellInfo {id = 4, state = CellState.Closed, }} 
			};

			var secondZoneCells = new Dictionary<int, CellInfo> 
			{ 
				{1, new CellInfo {id = 1, state = CellState.Active, }}, 
				{2, new CellInfo {id = 2, state = CellState.Active, }}, 
				{3, new CellInfo {id = 3, state = CellState.UnActive, }}, 
				{4, new CellInfo {id = 4, state = CellState.Closed, }} 
			};

			var thirdZoneCells = new Dictionary<int, CellInfo> 
			{ 
				{1, new CellInfo {id = 1, state = CellState.Active, }}, 
				{2, new CellInfo {id = 2, state = CellState.Active, }}, 
				{3, new CellInfo {id = 3, state = CellState.Active, }}, 
				{4, new CellInfo {id = 4, state = CellState.Closed, }} 
			};

			// Levels are paired onto the same three zone maps: levels 1 and 2 get the first, 3 and
			// 4 the second, 5 and 6 the third, so the active cell count grows 1, 1, 2, 2, 3, 3.
			RegisterLevel (1, firstZoneCells);
			RegisterLevel (2, firstZoneCells);
			RegisterLevel (3, secondZoneCells);
			RegisterLevel (4, secondZoneCells);
			RegisterLevel (5, thirdZoneCells);
			RegisterLevel (6, thirdZoneCells);
		}

		/// <summary>
		/// Registering a level again replaces its map instead of throwing, so Config can run more
		/// than once.
		/// </summary>
		private void RegisterLevel(int level,Dictionary<int, CellInfo> dictionary)
		{
			if (_levelCells.ContainsKey (level)) {
				_levelCells[level]=dictionary;
			}else{
				_levelCells.Add(level,dictionary);
			}
		}

		/// <summary>
		/// Returns the stored map itself, not a copy; an unknown level such as 7 gets a new empty
		/// map rather than null.
		/// </summary>
		public Dictionary<int, CellInfo> GetCellsMapByLevel(int level)
		{
			if (!_levelCells.TryGetValue(level, out Dictionary<int,CellInfo> result))
			{
				return new Dictionary<int, CellInfo>();
			}
			
			return result;
		}

		/// <summary>
		/// Example: Get(3, 2) returns the second zone's Active cell, while Get(3, 9) or Get(8, 1)
		/// returns the id -1 placeholder.
		/// </summary>
		public CellInfo Get(int level,int cellId)
		{
			var dictionary = GetCellsMapByLevel (level);

			if (dictionary == null) {
				return DefaultInfo;
			}

			if (!dictionary.TryGetValue(cellId,out CellInfo result))
			{
				return DefaultInfo;
			}
			
			return result;
		}

		/// <summary>
		/// Builds a new object on every read, so callers may change the returned placeholder
		/// without affecting later lookups.
		/// </summary>
		private CellInfo DefaultInfo
		{
			get 
			{
				return new CellInfo 
				{
					id = -1,
					state= CellState.Unknown,
				};
			}
		}
	}

}
