/*
 * Mutable struct with public fields for a favourite's labels, coordinates, comment, list index and
 * edit flag; assigning or passing it copies every field, so edits to a copy leave the source
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public struct MapEditFavouriteEntity
	{
		public string Title;
		public string SubTitle;
		public string CoordsTitle;
		public Point Coords;
		public string CommentTitle;
		public string Comment;
		public string ColorTitle;
		public string DeleteButtonLabel;
		public string SaveButtonLabel;
		public string AddButtonLabel;
		public int Index;
		public bool IsEdit;
	}
}
