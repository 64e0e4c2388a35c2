/*
 * Unity view for the NPC details window. SetContent copies a MapNpcViewEntity into its texts,
 * slider and icon, and shows one material button per item icon while hiding the rest. The close
 * button raises CLOSE, and a material button raises MATERIAL with that button's index.
 * ShowInfoBubble places a shared bubble next to the button at a given index. Button listeners are
 * attached on enable and removed on disable.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class MapNpcAboutWindowView : BaseWindowView
    {
        [SerializeField] private ButtonLabel _close;

        [SerializeField] private Text _name;
        [SerializeField] private Text _levelTitle;
        [SerializeField] private Text _level;

        [SerializeField] private Text _healthPercent;
        [SerializeField] private Slider _healthSlider;

        [SerializeField] private Text _description;

        [SerializeField] private Text _subTitle;
        [SerializeField] private Text _info;

        [SerializeField] private Text _materialsTitle;
        [SerializeField] private ImageOverride _icon;

        [SerializeField] private BubbleInfoView _bubbleInfoViewPrefab;
        [SerializeField] private ButtonBackgroundIcon[] _materials;
        
        /// <summary>
        /// Instance created from the prefab on first use, then reused for every bubble.
        /// </summary>
        private BubbleInfoView _bubbleInfoView;
        private readonly OneListener _closeListener = new OneListener();

        private readonly OneListener<int> _materialListener = new OneListener<int>();
        public event Action<int> MATERIAL
        {
            add { _materialListener.Add(value); }
            remove { _materialListener.Remove(value); }
        }
        
        public event Action CLOSE
        {
            add { _closeListener.Add(value); }
            remove { _closeListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            UIUtils.AddClickListener(_close, _closeListener);

            int index = 0;
            foreach (ButtonBackgroundIcon material in _materials)
            {
                // A fresh copy on each pass, so each lambda sends its own button's index rather
                // than the loop's final count.
                int buttonIndex = index;
                UIUtils.AddClickListener(material, () => _materialListener.Invoke(buttonIndex));
                index++;
            }
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();

            UIUtils.RemoveClickListener(_close, _closeListener);

            foreach (ButtonBackgroundIcon material in _materials)
            {
                // Clears every click listener on the material buttons, including ones not added in
                // OnEnable.
                material.onClick.RemoveAllListeners();
            }
        }

        public void SetContent(MapNpcViewEntity entity)
        {
            TitleLabel = entity.Title;
            _close.text = entity.ButtonClose;
            _name.text = entity.Name;
            _levelTitle.text = entity.LevelTitle;
            _level.text = entity.Level;
            _healthPercent.text = entity.HealthPercent;
            _healthSlider.value = entity.HealthProgress;
            _description.text = entity.Description;
            _subTitle.text = entity.SubTitle;
            _info.text = entity.Info;
            _materialsTitle.text = entity.MaterialsTitle;
            _icon.SetSprite(entity.Icon);

            // Fills at most as many slots as there are buttons; 5 icons and 4 buttons fill 4, and
            // 2 icons and 4 buttons fill 2.
            int size = entity.MaterialIcons == null ? 0 : Mathf.Min(entity.MaterialIcons.Length, _materials.Length);
            int i = 0;
            for (; i < size; i++)
            {
                ButtonBackgroundIcon icon = _materials[i];
                icon.sprite = entity.MaterialIcons[i].Item;
                icon.backgroundSprite = entity.MaterialIcons[i].Item1;
                if (!icon.gameObject.activeSelf)
                {
                    icon.gameObject.SetActive(true);
                }
            }

            // i carries on from size, so every button past the filled ones is hidden.
            for(; i < _materials.Length; i++)
            {
                _materials[i].gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// An empty button array or an out-of-range index leaves the bubble untouched.
        /// </summary>
        public void ShowInfoBubble(string message, int index)
        {
            if (_materials.IsNullOrEmpty())
            {
                return;
            }

            if (_materials.IsIndexInRange(index))
            {
                ShowInfoBubble(message, _materials[index].transform as RectTransform);
            }
        }

        private void ShowInfoBubble(string text, RectTransform rectTransf)
        {
            if (!_bubbleInfoViewPrefab)
            {
                return;
            }

            // If the prefab is missing or no instance can be obtained, nothing is shown.
            if (!_bubbleInfoView)
            {
                _bubbleInfoView = _bubbleInfoViewPrefab.GetInstance();
            }

            if (!_bubbleInfoView)
            {
                return;
            }

            _bubbleInfoView.SetData(text, rectTransf);
        }
    }

    /// <summary>
    /// Plain carrier of display values from the mediator to SetContent. HealthProgress is the
    /// slider value, and each MaterialIcons entry pairs an item icon (Item) with its background
    /// (Item1).
    /// </summary>
    public class MapNpcViewEntity
    {
        public string Title;
        public string ButtonClose;

        public string Name;
        public string LevelTitle;
        public string Level;

        public string HealthTitle;
        public string HealthPercent;
        public float HealthProgress;

        public string Description;

        public string SubTitle;
        public string Info;
        public AsyncSprite Icon;
        public string MaterialsTitle;
        public Tuple<AsyncSprite, AsyncSprite>[] MaterialIcons;
    }
}
