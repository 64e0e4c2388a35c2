/*
 * Renders the description window from a DescriptionThingEntity and re-exposes its button and
 * rune-cell clicks as events for the mediator. SetData sets titles, icon, background and button
 * visibility, then Initialize rebuilds the parameter rows, bonus rows and rune cells from
 * templates. Finally, the value component receives a flattened list of params and bonuses. SetData
 * is called again on every equipment change, so Initialize first destroys the previously created
 * rows and children before cloning new ones. Rune cell views are subscribed with lambdas that
 * forward into this view's OnRuneClick and OnRuneInfoClick.
 */
using System;
using System.Collections.Generic;

using MVC;

using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;

using UnityEngine;
using UnityEngine.UI;

using Utilities;

namespace Pirates.UI.Views
{
    public class DescriptionThingWindowView : BaseWindowView
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _titleItem;
        [SerializeField] private Text _titleBonuses;
        [SerializeField] private Text _titleRunes;

        [SerializeField] private Button _btnInfo;
        [SerializeField] private Button _btnBreak;
        [SerializeField] private Button _btnWear;
        [SerializeField] private Button _btnRemove;

        [SerializeField] private ImageOverride _icon;

        [SerializeField] private DescriptionThingValueComponent _valueComponent;

        [SerializeField] private GameObject _bonusesPlate;
        [SerializeField] private GameObject _runesPlate;

        [SerializeField] private ParamsView _param;
        [SerializeField] private ParamsList _list;

        [SerializeField] private Image _imgBonusesPlate;
        [SerializeField] private Image _imgRunesPlate;
        [SerializeField] private ImageOverride _imgBackground;

        [SerializeField] private LayoutGroup _content;
        [SerializeField] private ContentSizeFitter _contentCountSizeFitter;

        [SerializeField] private Transform _bonusesContent;
        [SerializeField] private Transform _runesContent;

        [SerializeField] private DescriptionThingParamView _bonusItem;
        [SerializeField] private DescriptionThingRuneView _runeItem;

        /// <summary>
        /// Last entity passed to SetData; the Values getter reads from it.
        /// </summary>
        private DescriptionThingEntity _data;
        public string TitleLabel
        {
            set
            {
                _title.text = value;
            }
            get
            {
                return _title.text;
            }
        }

        public void SetData(DescriptionThingEntity data)
        {
            _data = data;

            _btnInfo.gameObject.SetActive(data.InfoButtonEnable);
            _icon.SetSprite(data.IconSprite);
            _imgBackground.SetSprite(data.BackgroundSprite);

            _titleItem.text = data.Title;

            _btnBreak.gameObject.SetActive(data.BreakButtonEnable);
            _btnWear.gameObject.SetActive(data.WearButtonEnable);
            _btnRemove.gameObject.SetActive(data.RemoveButtonEnable);

            _bonusesPlate.SetActive(data.BonusesEnable);
            _runesPlate.SetActive(data.RunesEnable);

            _titleBonuses.text = data.BonusesTitleText;
            _titleRunes.text = data.RunesTitleText;

            _btnBreak.GetComponentInChildren<Text>().text = data.BreakButtonText;
            _btnWear.GetComponentInChildren<Text>().text = data.WearButtonText;
            _btnRemove.GetComponentInChildren<Text>().text = data.RemoveButtonText;
            Initialize(data);

            // Values reads _data, so this call relies on the assignment at the start of SetData.
            _valueComponent.SetData(Values);
        }

        /// <summary>
        /// Parameter row clones created by Initialize, destroyed at the start of the next
        /// Initialize.
        /// </summary>
        private List<GameObject> _params = new List<GameObject>();

        private void Initialize(DescriptionThingEntity data)
        {
            foreach(var param in _params)
            {
                GameObject.Destroy(param);
            }
            _runesContent.DestroyChildren<ItemBaseView>();
            _bonusesContent.DestroyChildren<ItemBaseView>();

            var paramEntities = data.Params;
            foreach(var paramEntity in paramEntities)
            {
                // Parameter rows are cloned from the _param template into the template's own
                // parent, so they sit beside it rather than in a separate container.
                var go = GameObject.Instantiate(_param.gameObject) as GameObject;
                go.transform.SetParent(_param.transform.parent);
                go.transform.localScale = Vector3.one;

                _params.Add(go);

                var view = go.GetComponent<ParamsView>();
                // Rows without a sprite use the two-argument SetData overload.
                if(paramEntity.IconSprite != null)
                    view.SetData(paramEntity.Title, paramEntity.Value, paramEntity.IconSprite);
                else
                    view.SetData(paramEntity.Title, paramEntity.Value);
            }

            var bonuses = data.Bonuses;
            foreach(var bonuse in bonuses)
            {
                var item = GameObject.Instantiate(_bonusItem.gameObject) as GameObject;
                item.transform.SetParent(_bonusesContent);
                item.transform.localScale = Vector3.one;
                var view = item.GetComponent<DescriptionThingParamView>();
                view.SetData(bonuse);
            }

            var runes = data.Runes;
            foreach(var rune in runes)
            {
                var item = GameObject.Instantiate(_runeItem.gameObject) as GameObject;
                item.transform.SetParent(_runesContent);
                item.transform.localScale = Vector3.one;
                var view = item.GetComponent<DescriptionThingRuneView>();
                view.SetData(rune);
                view.OnClick += runeView => OnRuneClickHandler(runeView);
                view.OnInfoClick += runeView => OnRuneInfoClickHandler(runeView);
            }

            // Plate images follow the counts built here, separately from the plate objects toggled
            // by BonusesEnable and RunesEnable in SetData.
            _imgBonusesPlate.enabled = bonuses.Count > 0;
            _imgRunesPlate.enabled = runes.Count > 0;
            _contentCountSizeFitter.enabled = false;

            _content.enabled = true;
        }

        /// <summary>
        /// Flattens params and then bonuses, in that order, into coloured values; only bonus
        /// entries carry a FormatCode. Returns an empty list before the first SetData.
        /// </summary>
        private List<ColoredValueEntity> Values
        {
            get
            {
                var result = new List<ColoredValueEntity>();

                if(_data != null)
                {
                    foreach(var entity in _data.Params)
                    {
                        var set = new ColoredValueEntity() { title = entity.Title, value = entity.Value, icon = entity.IconSprite };
                        result.Add(set);
                    }

                    foreach(var entity in _data.Bonuses)
                    {
                        var set = new ColoredValueEntity() { title = entity.Title, value = entity.Value, icon = entity.IconSprite, formatCode = entity.FormatCode };
                        result.Add(set);
                    }
                }

                return result;
            }
        }

        #region events
        /// <summary>
        /// Each event is raised only when it has subscribers; otherwise the click is ignored.
        /// </summary>
        public event Action OnInfoClick;
        private void OnInfoClickHandler()
        {
            if(OnInfoClick != null)
            {
                OnInfoClick();
            }
        }
        public event Action OnBreakClick;
        private void OnBreakClickHandler()
        {
            if(OnBreakClick != null)
            {
                OnBreakClick();
            }
        }

        public event Action OnWearClick;
        private void OnWearClickHandler()
        {
            if(OnWearClick != null)
            {
                OnWearClick();
            }
        }

        public event Action OnRemoveClick;
        private void OnRemoveClickHandler()
        {
            if(OnRemoveClick != null)
            {
                OnRemoveClick();
            }
        }

        private void OnRuneClickHandler(DescriptionThingRuneEntity rune)
        {
            if(OnRuneClick != null)
            {
                OnRuneClick(rune);
            }
        }

        public event Action<DescriptionThingRuneEntity> OnRuneClick;
        private void OnRuneInfoClickHandler(DescriptionThingRuneEntity rune)
        {
            Log.Info(Channel.DescriptionThing, "[OnRuneInfoClick] " + rune.Title);

            if(OnRuneInfoClick != null)
            {
                OnRuneInfoClick(rune);
            }
        }
        public event Action<DescriptionThingRuneEntity> OnRuneInfoClick;
        #endregion
    }
}
