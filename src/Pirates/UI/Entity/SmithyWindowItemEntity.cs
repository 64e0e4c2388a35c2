/*
 * Holds the display data for one item as settable properties: id, type, text and description,
 * image, background, progress icon and button sprites, a shine color, button visibility and
 * grayscale flags, and an optional progress bar.
 */
using Pirates.UI.Types;
using UnityEngine;

namespace Pirates.UI.Entity
{
	public class SmithyWindowItemEntity
	{
		public SmithyWindowItemEntity()
		{
		}

		public int Id { get; set; }
		public SmithyWindowType Type { get; set; }
		public string Text { get; set; }
		public string Description { get; set; }
		public AsyncSprite Image { get; set; }
		public AsyncSprite Background { get; set; }
		public Color ShineColor { get; set; }
		public bool ShowProgress { get; set; }
		public AsyncSprite ProgressIcon { get; set; }
		public string ProgressBarTitle { get; set; }
		public bool ShowButton { get; set; }
		public bool GrayscaleButton { get; set; }
		public string ButtonText { get; set; }
		public AsyncSprite ButtonSprite { get; set; }
		/// <summary>
		/// The setters store these three values as given, with no check that ProgressValue lies
		/// between ProgressMin and ProgressMax.
		/// </summary>
		public float ProgressMin { get; set; }
		public float ProgressMax { get; set; }
		public float ProgressValue { get; set; }
		public string ProgressText { get; set; }
	}
}
