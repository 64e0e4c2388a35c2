using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Views;
using Pirates.Database.Entity;
using Pirates.Database.Entity.New;
using Pirates.Database.Managers;
using Pirates.Inventory.Entity;
using Pirates.Models;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Pirates.Utilis;
using Pirates.UI.Entity;
using Pirates.UI.MediatorData;
using Pirates.UI.ViewData;

namespace Pirates.UI.Mediators
{
	/// <summary>
	/// One material requirement: Slot is its position in the recipe, Count the amount needed,
	/// ShowIcon whether the icon is drawn.
	/// </summary>
	public class CraftMaterialItem
	{
		public int Id;
		public int Level;
		public int Count;
		public int Slot;
		public string Name;
		public AsyncSprite Icon;
		public AsyncSprite Back;
		public bool ShowIcon;
	}


}
