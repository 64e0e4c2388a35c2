/*
 * One progress bar row with an icon, a title, two sliders and two value texts separated by a
 * symbol text. Each setter writes one field with no null check, so every referenced component must
 * be assigned on the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Pirates.UI.Views
{
    public class InfoUpgradeProgressBarBaseView : MonoBehaviour
    {
        [SerializeField] private string _parametrId;
        [SerializeField] private ImageOverride _progressBarIcon;
        [SerializeField] private Text _label;
        [SerializeField] private Slider _slider;
        [SerializeField] private Slider _secondSlider;
        [SerializeField] private Text _yellowLabel;
        [SerializeField] private Text _plusSymbol;
        [SerializeField] private Text _greenLabel;
        
        [HideInInspector]
        public bool useBuildingType;

        [HideInInspector]
        public int buildingType;
        
        /// <summary>
        /// Serialized but hidden in the inspector, so the list is saved with the object without
        /// appearing in the default inspector.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<int> gameStatesList;

        public void SetProgressBarValue(float value)
        {
            _slider.value = value;
        }
        
        /// <summary>
        /// The second slider is independent of the first, which lets a row show two values at once.
        /// </summary>
        public void SetSecondProgressBarValue(float value)
        {
            _secondSlider.value = value;
        }
        
        public void SetFirstText(string value)
        {
            _yellowLabel.text = value;
        }
        
        /// <summary>
        /// The separator text sits between the first (yellow) and second (green) texts.
        /// </summary>
        public void SetSeparatorChar(string value)
        {
            _plusSymbol.text = value;
        }

        public void SetSecondText(string value)
        {
            _greenLabel.text = value;
        }
        
        /// <summary>
        /// Loading and assigning the sprite is left to AsyncImageUtils.
        /// </summary>
        public void SetProgressBarIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_progressBarIcon, icon);
        }
        
        public void SetProgressBarTitle(string title)
        {
            _label.text = title;
        }
        
        /// <summary>
        /// Exposes the stored list itself, so changes a caller makes to the returned list change
        /// this view's serialized data.
        /// </summary>
        public List<int> GameStatesList
        {
            get
            {
                return gameStatesList;
            }
            set
            {
                gameStatesList = value;
            }
        }
    }
}
