/*
 * Displays one tile in a unit creation list, with its icon, owned-count badge, lock, coming-soon
 * and progress-bar states. Initialize routes button clicks to UNIT_CLICK. Each mode method sets
 * the visibility of the icon, lock, coming-soon container and progress bar and toggles the shader
 * switcher. The count from SetCurrentUnitCount is kept so CreateInProgressMode can restore the
 * badge.
 */
using System;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CreateUnitsItemView : MonoBehaviour
    {
        [SerializeField] private Button _buttonComponent;
        [SerializeField] private Image _back;
        [SerializeField] private ImageOverride _unitIcon;
        [SerializeField] private Image _lockIcon;
        [SerializeField] private GameObject _comingSoonContainer;
        [SerializeField] private Text _comingSoonText;
        [SerializeField] private GameObject _progressBarContainer;
        [SerializeField] private Image _pbImage;
        [SerializeField] private Text _pbText;
        [SerializeField] public GameObject _countContainer;
        [SerializeField] private Text _currentCount;
        [SerializeField] private ShaderSwitcher _shaderSwitcher;

        private readonly OneListener _onClick = new OneListener();
        /// <summary>
        /// Last value given to SetCurrentUnitCount; CreateInProgressMode reads it.
        /// </summary>
        private int count;

        public event Action UNIT_CLICK
        {
            add => _onClick.Add(value);
            remove => _onClick.Remove(value);
        }

        public void Initialize()
        {
            // Each call adds another listener, so a click raises UNIT_CLICK once per Initialize
            // call.
            _buttonComponent.onClick.AddListener(_onClick.Invoke);
        }

        public int ObjectId { get; set; }

        public void SetUnitIcon(AsyncSprite icon)
        {
            _unitIcon.SetSprite(icon);
        }

        public void SetCurrentUnitCount(int value)
        {
            count = value;
            // The badge shows only for positive counts; zero or negative hides it.
            if(value > 0) {
                _countContainer.gameObject.SetActive(true);
                _currentCount.text = PriceFormat.Format(value);
            } else {
                _countContainer.gameObject.SetActive(false);
            }
        }

        public void SetRemainingTimeText(string value)
        {
            _pbText.text = value;
        }

        public void SetPBImageValue(float value)
        {
            // Unity reads Image.fillAmount in the 0 to 1 range.
            _pbImage.fillAmount = value;
        }

        public void SetComingSoonText(string value)
        {
            _comingSoonText.text = value;
        }

        /// <summary>
        /// Leaves the count badge as it is, unlike ComingSoonMode and CreateInProgressMode.
        /// </summary>
        public void NormalMode()
        {
            _unitIcon.gameObject.SetActive(true);
            _comingSoonContainer.gameObject.SetActive(false);
            _lockIcon.gameObject.SetActive(false);
            _shaderSwitcher.Switch(false);
            _progressBarContainer.gameObject.SetActive(false);
        }

        public void LockMode()
        {
            _unitIcon.gameObject.SetActive(true);
            _comingSoonContainer.gameObject.SetActive(false);
            _lockIcon.gameObject.SetActive(true);
            // The shader switch is on for the locked and coming-soon states and off for the normal
            // and in-progress states.
            _shaderSwitcher.Switch(true);
            _progressBarContainer.gameObject.SetActive(false);
        }

        public void ComingSoonMode(AsyncSprite sprite)
        {
            // Replaces the background sprite; the other modes do not set it back.
            _back.SetSprite(sprite);
            _unitIcon.gameObject.SetActive(false);
            // Hides the badge whatever the stored count is.
            _countContainer.gameObject.SetActive(false);
            _comingSoonContainer.gameObject.SetActive(true);
            _lockIcon.gameObject.SetActive(false);
            _shaderSwitcher.Switch(true);
            _progressBarContainer.gameObject.SetActive(false);
        }

        public void CreateInProgressMode()
        {
            _unitIcon.gameObject.SetActive(true);
            // Restores the badge from the stored count after ComingSoonMode may have hidden it.
            _countContainer.gameObject.SetActive(count > 0);
            _comingSoonContainer.gameObject.SetActive(false);
            _lockIcon.gameObject.SetActive(false);
            _shaderSwitcher.Switch(false);
            _progressBarContainer.gameObject.SetActive(true);
        }
    }
}
