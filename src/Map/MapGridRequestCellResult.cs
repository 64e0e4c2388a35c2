/*
 * Waits for a set of requested map cells to arrive in a MapGrid and then fires COMPLETE once. It
 * subscribes to the grid's ADD, REMOVE and UPDATE events. Each event at a still-requested
 * coordinate moves that coordinate from the request list into the results. When nothing is left,
 * the cells are published and the handlers detached.
 */
using System;
using System.Collections.Generic;
using Map.Data;

namespace Map
{
	public class MapGridRequestCellResult
	{
		private readonly MapGrid _grid;
		private readonly List<Point> _requests;
		private readonly List<MapCell> _result;
		private readonly OneListener<MapGridRequestCellResult> _completeListener = new OneListener<MapGridRequestCellResult>();

		public MapGridRequestCellResult(MapGrid grid, List<Point> requests, List<MapCell> results)
		{
			this._grid = grid;
			this._requests = requests;
			this._result = results;
			// With nothing to request it completes at once, so COMPLETE handlers added afterwards
			// are never called; IsCompleted and Cells already hold the result.
			if (this.NeedComplete()) {
				this.Complete();
			} else {
				grid.ADD += this.GridOnAdd;
				grid.REMOVE += this.GridOnRemove;
				grid.UPDATE += this.GridOnUpdate;
			}
		}

		public event Action<MapGridRequestCellResult> COMPLETE
		{
			add { this._completeListener.Add(value); }
			remove { this._completeListener.Remove(value); }
		}

		private void GridOnUpdate(MapCell mapCell)
		{
			if (this._requests.Remove(mapCell.Coords)) {
				this._result.Add(mapCell);
				if (this.NeedComplete()) {
					this.Complete();
				}
			}
		}

		private void GridOnRemove(MapCell mapCell)
		{
			// A removed cell still counts as an answer, so the request completes even when the
			// server reports the spot empty.
			if (this._requests.Remove(mapCell.Coords)) {
				this._result.Add(mapCell);
				if (this.NeedComplete()) {
					this.Complete();
				}
			}
		}

		private void GridOnAdd(MapCell mapCell)
		{
			if (this._requests.Remove(mapCell.Coords)) {
				this._result.Add(mapCell);
				if (this.NeedComplete()) {
					this.Complete();
				}
			}
		}

		public bool IsCompleted { get; private set; }
		public MapCell[] Cells { get; private set; }

		private void OnComplete()
		{
			this._completeListener.Invoke(this);
			this._completeListener.RemoveAll();
		}

		private bool NeedComplete()
		{
			// Equal counts complete only if every requested coordinate already has a result cell;
			// otherwise completion waits for the request list to empty.
			if (this._requests.Count == this._result.Count) {
				foreach (var v in this._requests) {
					if (!this._result.Exists(c => c.Coords.Equals(v))) {
						return false;
					}
				}

				return true;
			}

			return this._requests.Count == 0;
		}

		private void Complete()
		{
			this.Cells = this._result.ToArray();
			this.IsCompleted = true;
			this._grid.ADD -= this.GridOnAdd;
			this._grid.REMOVE -= this.GridOnRemove;
			this._grid.UPDATE -= this.GridOnUpdate;
			this.OnComplete();
		}
	}
}
