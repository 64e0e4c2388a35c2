/*
 * Displays a rune's details from RuneInfoPopupData and reports extract clicks. Button listeners
 * are added in OnEnable and all of them are removed in OnDisable, so subscriptions exist only
 * while the window is active. SetData writes each optional field that is assigned and shows the
 * extract button only when its label is non-empty. It rebuilds the bonus list from scratch each
 * time.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class RuneInfoPopupView : LocalizedWindowView
    {
        [SerializeField] private Text _itemName;
        [SerializeField] private Text _itemDescription;
        [SerializeField] private Text _itemQuantity;
        [SerializeField] private ImageOverride _itemIcon;
        [SerializeField] private Transform _bonusWrapper;
        [SerializeField] private GameObject _bonusesWrapper;
        [SerializeField] private BonusItemView _bonusItemView;
        [SerializeField] private Image _background;
        [SerializeField] private ButtonLabel _btnExtractRune;
        [SerializeField] private Button _btnClose;

        private readonly OneListener _onExtractRuneEventListener = new OneListener();
        private List<BonusItemView> _bonuses = new List<BonusItemView>();

        public event Action ON_EXTRACT_RUNE_CLICK
        {
            add { _onExtractRuneEventListener.Add(value); }
            remove { _onExtractRuneEventListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            _btnClose.onClick.AddListener(OnCloseBtnHandler);
            // The click goes straight to the listener's Invoke, raising ON_EXTRACT_RUNE_CLICK with
            // no extra handling.
            _btnExtractRune.onClick.AddListener(_onExtractRuneEventListener.Invoke);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners also drops any listener added to these buttons elsewhere.
            _btnClose.onClick.RemoveAllListeners();
            _btnExtractRune.onClick.RemoveAllListeners();
        }

        public void SetData(RuneInfoPopupData data)
        {
            if (data == null)
                return;

            if (_itemName)
                _itemName.text = data.Name;
            if (_itemDescription)
            {
                _itemDescription.text = data.Description;
                // The description is tinted with the glow color of the rune's level.
                _itemDescription.color = data.GlowColor;
            }
            // Quantity text is always cleared here.
            if (_itemQuantity)
                _itemQuantity.text = string.Empty;
            if (_itemIcon)
            {
                _itemIcon.SetSprite(data.Icon);
                // Native size is applied after the sprite, so the icon takes that sprite's
                // dimensions.
                _itemIcon.SetNativeSize();
            }
            if (_background)
                _background.SetSprite(data.Background);

            bool hasBonuses = data.Bonuses != null && data.Bonuses.Length > 0;

            if (_bonusesWrapper)
                _bonusesWrapper.SetActive(hasBonuses);

            if(_btnExtractRune)
            {
                _btnExtractRune.text = data.RuneExtractButtonLabel;
                // Visibility is set on the button's parent object, so the whole container hides
                // when the label is empty.
                _btnExtractRune.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(data.RuneExtractButtonLabel));
            }

            // Old bonus items are removed before new ones are added, so repeated SetData calls do
            // not pile up rows.
            CleanBonuses();

            if (hasBonuses)
            {
                foreach (var bonus in data.Bonuses)
                {
                    if(bonus == null)
                        continue;

                    var bonusItem = Instantiate(_bonusItemView);
                    if(bonusItem==null)
                        continue;

                    bonusItem.transform.SetParent(_bonusWrapper);
                    bonusItem.transform.localScale = Vector3.one;
                    bonusItem.SetData(bonus);

                    _bonuses.Add(bonusItem);
                }
            }
        }

        /// <summary>
        /// Destroy defers removal until the end of the frame, while the list is cleared at once.
        /// </summary>
        private void CleanBonuses()
        {
            foreach (var bonusItem in _bonuses)
            {
                Destroy(bonusItem.gameObject);
            }
            _bonuses.Clear();
        }
    }
}
