/*
 * Write-only properties push a sprite and a quantity string into serialized UI components, and
 * skip either one silently when its component is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardView: MonoBehaviour
{
	[SerializeField]
	private ImageOverride _icon;
    [SerializeField]
    private Text _quantity;

    public AsyncSprite Icon
    {
        set
        {
            if (_icon)
            {
                _icon.SetSprite(value);
            }
        }
    }
    public string Qunatity
    {
        set
        {
            if (_quantity)
            {
                _quantity.text = value;
            }
        }
    }
}
