/*
 * Presents the rune selection window: pooled rune cells, plus the chosen rune's icon, description
 * and bonus rows. It raises OnRuneSelectClick and OnRuneEncrustClick for the mediator. An entity
 * with Id -1 means nothing is chosen: it greys the rune image and the encrust button and shows the
 * empty icon and second description. Both the rune list and the bonus list are rebuilt from their
 * pools by releasing all instances before refilling.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class SelectRuneWindowView : LocalizedWindowView
    {
        [SerializeField] private ComponentPoolFactory _runesFactory;
        [SerializeField] private Text _txtRuneDescription;
        [SerializeField] private GameObject _goRuneDescription2;
        [SerializeField] private ImageOverride _imgRuneIcon;
        [SerializeField] private Image _imgBackgroundRuneIcon;
        [SerializeField] private ShaderSwitcher _runeShaderSwitcher;
        [SerializeField] private ComponentPoolFactory _bonusesFactory;
        [SerializeField] private Button _btnEncrust;
        [SerializeField] private ShaderSwitcher _btnEncrustShaderSwitcher;
        [SerializeField] private GameObject _goTxtNoRunes;
        [SerializeField] private GameObject _goEmptyRuneIcon;
        [SerializeField] private GameObject[] _goExistRunesHelpers;

        private readonly OneListener _onRuneEncrustClick = new OneListener();        
        public event Action OnRuneEncrustClick
        {
            add { _onRuneEncrustClick.Add(value); }
            remove { _onRuneEncrustClick.Remove(value); }
        }

        private readonly OneListener<SelectRuneWindowEntity> _onRuneSelectClick = new OneListener<SelectRuneWindowEntity>();        
        public event Action<SelectRuneWindowEntity> OnRuneSelectClick
        {
            add { _onRuneSelectClick.Add(value); }
            remove { _onRuneSelectClick.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _btnEncrust.onClick.AddListener(_onRuneEncrustClick.Invoke);            
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Removes every listener on the button, not only the one added in OnEnable.
            _btnEncrust.onClick.RemoveAllListeners();
        }

        public override IEnumerable<ALocalizedField> LocalizedFields {
            // Passing true includes inactive children, so localized fields on hidden parts are
            // still found.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        public void SetRunes(IEnumerable<SelectRuneWindowEntity> data)
        {
            // Help objects show only when there are runes; the no-runes text shows otherwise.
            foreach(var item in _goExistRunesHelpers)
            {
                item.SetActive(!data.IsNullOrEmpty());
            }
            _goTxtNoRunes.SetActive(data.IsNullOrEmpty());
            _runesFactory.ReleaseAllInstances();
            foreach (var d in data)
            {
                var component = _runesFactory.Get<SelectRuneWindowRuneView>();
                component.SetData(d);
                // Each cell's click is forwarded through this view's OnRuneSelectClick to the
                // mediator.
                component.OnClick += _onRuneSelectClick.Invoke;
            }
        }

        public void SetSelectedRune(SelectRuneWindowEntity data, BonusDescription[] bonuses)
        {            
            // Id -1 is the placeholder from the mediator; it greys the button and icon and shows
            // the empty-state objects.
            _btnEncrustShaderSwitcher.Switch(data.Id == -1);
            _runeShaderSwitcher.Switch(data.Id == -1);            
            _goRuneDescription2.SetActive(data.Id == -1);
            _goEmptyRuneIcon.SetActive(data.Id == -1);
            _txtRuneDescription.text = data.Description;
            _imgRuneIcon.SetSprite(data.IconSprite);
            _imgRuneIcon.gameObject.SetActive(data.Id != -1);
            _imgBackgroundRuneIcon.SetSprite(data.BackgroundSprite);
            _bonusesFactory.ReleaseAllInstances();
            // Null bonuses, as passed with the placeholder, leave the bonus list empty after the
            // release above.
            if (bonuses == null) {
                return;
            }
            foreach (var item in bonuses)
            {
                var viewComponent = _bonusesFactory.Get<BonusItemView>();
                viewComponent.SetData(item);
            }
        }
    }
}
