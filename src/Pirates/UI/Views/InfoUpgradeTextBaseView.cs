/*
 * One text row with an icon, a title and a parameter value. Each setter writes one assigned
 * component directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeTextBaseView : MonoBehaviour
    {
        [SerializeField] private ImageOverride _icon;
        [SerializeField] private Text _title;
        [SerializeField] private Text _parameter;

        /// <summary>
        /// Loading and assigning the sprite is left to AsyncImageUtils.
        /// </summary>
        public void SetTextIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_icon, icon);
        }
        
        public void SetTitleText(string title)
        {
            _title.text = title;
        }
        
        public void SetParameterText(string parameter)
        {
            _parameter.text = parameter;
        }
    }
}
