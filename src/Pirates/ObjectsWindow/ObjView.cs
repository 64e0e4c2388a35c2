/*
 * Displays one object entry: assigning ObjectData renders its localized title and description,
 * quantity, icon and nominal, so LocalizationManager must be set first or nothing is rendered. Its
 * bonuses appear as CustomChestView children of the info wrapper. AddBonuses recycles the previous
 * chest views, reusing them by matching sprite or in order, creating new ones from the prefab only
 * when no spares exist, and pooling the leftovers. A click on the apply button marks the object as
 * the player's and raises OnItemClick with the current ObjectData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Pirates.UI.WindowsData;
using Pirates.Managers;
using Pirates.UI;
using Pirates.Utilities;
using Utilities;
using Utilities.ExtensionsMethods;
using Object = UnityEngine.Object;

namespace Pirates.ObjectsWindow
{
    public class ObjView : MonoBehaviour
    {
        /// <summary>
        /// Handlers are kept in _OnItemClick instead of a delegate field, and the button handlers
        /// below invoke it.
        /// </summary>
        public event Action<ObjectData> OnItemClick
        {
            add { _OnItemClick.Add(value); }
            remove { _OnItemClick.Remove(value); }
        }
        [SerializeField] ImageOverride _iconImage;
        [SerializeField] Text _titleText;
        [SerializeField] Text _descriptionText;
        [SerializeField] Text _existence;

        [SerializeField] GameObject _quantityWrapper;
        [SerializeField] Text _quantityText;

        [SerializeField] GameObject _infoItemWrapper;

        [SerializeField] protected Text _buttonText;

        [SerializeField] protected Text _nominal;

        [SerializeField] Button _applyButton;

        [SerializeField] CustomChestView _customChestPrefab;

        public LocalizationManager LocalizationManager { get; set; }

        public ISpriteManager SpriteManager { get; set; }
        public ImageOverride Icon { get { return _iconImage; } }

        public ObjectWindowEntity ObjectWindowEntity { get; set; }

        /// <summary>
        /// The setter renders at once; a null value is stored but not rendered, so the previous
        /// texts stay visible.
        /// </summary>
        public ObjectData ObjectData
        { 
            get { return _objectData; }
            set
            {
                _objectData = value;
                SetData(value);
            }
        }


        protected OneListener<ObjectData> _OnItemClick = new OneListener<ObjectData>();
        private List<CustomChestView> _chestsView = new List<CustomChestView>();
        /// <summary>
        /// Holds views left over from the previous AddBonuses call; it is filled and emptied again
        /// within a single call.
        /// </summary>
        private List<CustomChestView> _useLessChestsView = new List<CustomChestView>();


        ObjectData _objectData;

        public void AddBonuses(ObjectData data)
        {
            // With no bonuses the method returns before touching anything, so chest views from an
            // earlier call stay displayed.
            if(data == null || data.Bonuses.IsNullOrEmpty()) { return; }

            // Order matters: old views must be in the spare list before AddChestItem asks GetChect
            // for one, and only the leftovers are pooled afterwards.
            SetUseLessChests();

            foreach (var bonusData in data.Bonuses)
            {
                if(bonusData == null) { continue; }

                AddChestItem(bonusData);
            }

            RemoveUseLessChests();
        }

        public void DisableInfoWrapper()
        {
            if (!_infoItemWrapper) { return; }

            _infoItemWrapper.SetActive(false);
            CleanChestsView();
        }

        /// <summary>
        /// Passing false to SetParent keeps the item's local layout values instead of preserving
        /// its world position.
        /// </summary>
        public void AddInfoItem(CustomChestView item)
        {
            if(!_infoItemWrapper || !item) { return; }

            if (!_infoItemWrapper.activeSelf)
            {
                _infoItemWrapper.SetActive(true);
            }

            item.transform.SetParent(_infoItemWrapper.transform, false);
            _chestsView.Add(item);
        }

        public void SetTitle(string text)
        {
            if (!_titleText) { return; }
            _titleText.text = text;
        }

        public void SetDescription(string text)
        {
            if (!_descriptionText) { return; }
            _descriptionText.text = text;
        }

        /// <summary>
        /// Without _quantityText nothing changes, not even the wrapper. Zero hides the wrapper and
        /// returns before _existence is written. Any other value, negatives included, shows it; for
        /// example, 5 writes the formatted quantity and the localized Available text.
        /// </summary>
        public void SetQuantity(int value)
        {
            if(!_quantityText) { return; }

            if(value == 0)
            {
                if (_quantityWrapper)
                {
                    _quantityWrapper.SetActive(false);
                }
                return;
            }

            if (_quantityWrapper)
            {
                _quantityWrapper.SetActive(true);
            }

            _quantityText.text = PriceFormat.FormatWhite(value);

            if (_existence)
            {
                _existence.text = LocalizationManager.Get(UIText.Available);
            }
        }

        public void SetIcon(AsyncSprite image)
        {
            if (!_iconImage) { return; }

            if (_iconImage.GetSprite() != image)
            {
                _iconImage.SetSprite(image);
            }
        }

        public void CleanChestsView()
        {
            foreach (CustomChestView view in _chestsView)
            {
                if(!view) { continue; }

                view.PutInPool();
            }

            _chestsView.Clear();
        }
        private void RemoveUseLessChests()
        {
            foreach (CustomChestView view in _useLessChestsView)
            {
                if (!view) { continue; }

                view.PutInPool();
            }

            _useLessChestsView.Clear();
        }
        /// <summary>
        /// Moves the current views to the spare list and reparents them to this view's GameObject,
        /// taking them out of the info wrapper until they are handed out again.
        /// </summary>
        private void SetUseLessChests()
        {
            _useLessChestsView.AddRange(_chestsView);
            _chestsView.Clear();

            foreach (var view in _useLessChestsView)
            {
                if(!view) { continue; }

                view.gameObject.SetParent(gameObject);
            }
        }

        private void AddChestItem(BonusData data)
        {
            if(!data) { return; }

            CustomChestView view = GetChect(data.Icon);
            if(view == null) { return; }

            view.SetIcon(data.Icon);
            view.SetName(data.Title);
            view.SetQuantity(data.Value);

            AddInfoItem(view);
        }

        /// <summary>
        /// Looks first for a spare with the same sprite, so its icon needs no reassignment. Failing
        /// that, it takes the first spare, and it creates an instance only when there are no
        /// spares. Example: with spares A (sprite x) and B (sprite y), asking for y returns B and
        /// asking for z returns A.
        /// </summary>
        private CustomChestView GetChect(AsyncSprite sprite)
        {
            if (!_customChestPrefab) { return null; }

            if(_useLessChestsView.IsNullOrEmpty())
            {
                return _customChestPrefab.GetInstance();
            }

            foreach (var view in _useLessChestsView)
            {
                if(!view) { continue; }

                if (view.Icon.GetSprite() == sprite)
                {
                    // Removing inside the foreach works only because the method returns right
                    // after; continuing the loop would throw.
                    _useLessChestsView.Remove(view);
                    return view;
                }
            }

            if (!_useLessChestsView.IsNullOrEmpty())
            {
                CustomChestView view = _useLessChestsView[0];
                _useLessChestsView.Remove(view);
                return view;
            }

            return _customChestPrefab.GetInstance();
        }

        private void SetData(ObjectData value)
        {
            if (value == null) { return; }

            // A missing LocalizationManager logs and returns before any field is updated.
            if (LocalizationManager == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_localizationManager is null");
                return;
            }

            SetTitle(LocalizationManager.Get(value.Title));
            SetDescription(LocalizationManager.Get(value.Description));
            SetQuantity(value.Quantity);
            SetIcon(value.Icon);

            // Hook for subclasses; MyObjView uses it to set the button text.
            SetButtonsLabel();

            // The assignment inside the condition enables _nominal only for a non-empty Nominal,
            // and only then writes the text; an empty value hides it and keeps the old text.
            if (_nominal && (_nominal.enabled = !string.IsNullOrEmpty(value.Nominal)))
            {
                _nominal.text = value.Nominal;
            }
        }

        protected virtual void SetButtonsLabel() { }

        /// <summary>
        /// The ownership flag is set before the event is raised, so listeners see the updated
        /// value.
        /// </summary>
        protected void OnApplyButtonClick()
        {
            if (ObjectData)
            {
                ObjectData.IsBelongToPlayer = true;
            }
            _OnItemClick.Invoke(ObjectData);
        }
        protected void OnButtonClick()
        {
            if (ObjectData)
            {
                ObjectData.IsBelongToPlayer = false;
            }
            _OnItemClick.Invoke(ObjectData);
        }

        /// <summary>
        /// The apply listener added here is removed in OnDestroy; overrides should call the base
        /// method to keep this pairing.
        /// </summary>
        protected virtual void Start()
        {
            if (_applyButton)
            {
                _applyButton.onClick.AddListener(OnApplyButtonClick);
            }
        }
        protected virtual void OnDestroy()
        {
            if (_applyButton)
            {
                _applyButton.onClick.RemoveListener(OnApplyButtonClick);
            }
        }
    }


}
