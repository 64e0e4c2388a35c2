/*
 * Shows a model's icon and name in its image and text whenever OnModelChanged hands it a model.
 */
using UnityEngine;
using Core;
using Pirates.UI.Models;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class AvatarNameView : BehaviourWithModel<AvatarNameModel>
	{
		[SerializeField]
		private ImageOverride _imgAvatar;
		[SerializeField]
		private Text _txtName;

		protected override void OnModelChanged(AvatarNameModel model)
		{
			_imgAvatar.SetSprite(model.Icon);
			_txtName.text = model.Name;
		}
	}
}
