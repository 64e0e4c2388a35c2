/*
 * Single-chest popup view exposing write-only setters for icon, name and description; each setter
 * does nothing if its UI reference is unassigned. Icon takes an AsyncSprite and passes it to the
 * image's SetSprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class ActivationChestPopupView : BaseWindowView
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _name;
        [SerializeField] private Text _description;

        public AsyncSprite Icon
        {
            set
            {
                if (_icon)
                    _icon.SetSprite(value);
            }
        }

        public string Name
        {
            set
            {
                if (_name)
                    _name.text = value;
            }
        }

        public string Description
        {
            set
            {
                if (_description)
                    _description.text = value;
            }
        }
    }
}
