/*
 * Avatar toggle item that adds a selected-state image field to HeroAvatarItemView.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Utilities;

namespace Pirates.UI.Views
{
	public sealed class PlayerAvatarItemView : HeroAvatarItemView
	{
		[SerializeField]
		private Image _selectedImage;
	}
}
