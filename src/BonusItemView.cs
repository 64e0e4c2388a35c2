/*
 * Copies one bonus description's icon, name and value into whichever of the three widgets are
 * assigned, leaving earlier contents if the bonus tests false.
 */
using Pirates.UI;
using UnityEngine;
using UnityEngine.UI;

public class BonusItemView : MonoBehaviour
{
	[SerializeField]
	private Image _icon;

	[SerializeField]
	private Text _name;

	[SerializeField]
	private Text _value;

	public void SetData(Pirates.UI.WindowsData.BonusDescription bonus)
	{
		if (!bonus)
		{
			return;
		}
		if (_icon)
		{
			// Hides the image when the bonus has no icon.
			_icon.enabled = null != bonus.Icon;
		}
		if (_icon)
		{
			_icon.SetSprite(bonus.Icon);
		}
		if (_name)
		{
			_name.text = bonus.Name;
		}
		if (_value)
		{
			_value.text = bonus.Value;
		}
	}
}
