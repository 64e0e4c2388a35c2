/*
 * Plain data holder for one crafting material entry: identifiers, level, count, slot, name, two
 * async sprites and an icon-visibility flag.
 */
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Views;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Pirates.UI.Entity;

namespace Pirates.UI.Mediators
{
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
