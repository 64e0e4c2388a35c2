/*
 * Shows the details of an item. SetData takes one DescriptionThingEntity, fills texts, sprites and
 * button visibility, then rebuilds the rune, parameter, bonus and type rows. Unity button clicks
 * are turned into this view's own events, and rune views forward their clicks through two listener
 * objects, so a mediator subscribes to this view instead of to each row. Button wiring is added in
 * OnEnable and undone in OnDisable, and the row lists reuse existing child views, creating or
 * destroying only the difference. Id and LocalizedFields serve the ILocalizeableView interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class DescriptionThingWindowView : BaseWindowView, ILocalizeableView
    {
        [SerializeField] private Text _txtName;
        [SerializeField] private ImageOverride _image;
        [SerializeField] private Image _background;
        [SerializeField] private Button _infoButton;

        [SerializeField] private Text _breakButtonLabel;
        [SerializeField] private Button _breakButton;
        [SerializeField] private Text _wearButtonLabel;
        [SerializeField] private Button _wearButton;
        [SerializeField] private Text _removeButtonLabel;
        [SerializeField] private Button _removeButton;

        [SerializeField] private HorizontalLayoutGroup _runeContainer;
        [SerializeField] private VerticalLayoutGroup _paramContainer;
        [SerializeField] private GameObject _bonusTitleContainer;
        [SerializeField] private Text _bonusTitleContainerText;
        [SerializeField] private VerticalLayoutGroup _bonusContainer;
        [SerializeField] private VerticalLayoutGroup _typeContainer;

        [SerializeField] private GameObject _paramPrefab;
        [SerializeField] private GameObject _bonusPrefab;

        [SerializeField] private ShaderSwitcher _shader;

        /// <summary>
        /// Holds the last entity passed to SetData; Id reads from it, so Id needs SetData to have
        /// run first.
        /// </summary>
        private DescriptionThingEntity _data;

        /// <summary>
        /// Each event stores its handlers in the listener field just below it; the private click
        /// handlers invoke that listener.
        /// </summary>
        public event Action OnInfoClick
        {
            add { _onInfoClick.Add(value); }
            remove { _onInfoClick.Remove(value); }
        }
        private readonly OneListener _onInfoClick = new OneListener();

        public event Action OnBreakClick
        {
            add { _onBreakClick.Add(value); }
            remove { _onBreakClick.Remove(value); }
        }
        private readonly OneListener _onBreakClick = new OneListener();

        public event Action OnWearClick
        {
            add { _onWearClick.Add(value); }
            remove { _onWearClick.Remove(value); }
        }
        private readonly OneListener _onWearClick = new OneListener();

        public event Action OnRemoveClick
        {
            add { _onRemoveClick.Add(value); }
            remove { _onRemoveClick.Remove(value); }
        }
        private readonly OneListener _onRemoveClick = new OneListener();

        public event Action<DescriptionThingRuneEntity> OnRuneClick
        {
            add { _onRuneClick.Add(value); }
            remove { _onRuneClick.Remove(value); }
        }
        private readonly OneListener<DescriptionThingRuneEntity> _onRuneClick = new OneListener<DescriptionThingRuneEntity>();

        public event Action<DescriptionThingRuneEntity> OnRuneInfoClick
        {
            add { _onRuneInfoClickListener.Add(value); }
            remove { _onRuneInfoClickListener.Remove(value); }
        }
        private readonly OneListener<DescriptionThingRuneEntity> _onRuneInfoClickListener = new OneListener<DescriptionThingRuneEntity>();

        /// <summary>
        /// Listeners are added on enable and removed on disable, so a view turned off and on again
        /// still has one handler per button; buttons left unassigned in the inspector are skipped.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (_infoButton != null)
                _infoButton.onClick.AddListener(OnInfoClickHandler);

            if (_breakButton != null)
                _breakButton.onClick.AddListener(OnBreakHandler);

            if (_wearButton != null)
                _wearButton.onClick.AddListener(OnWearHandler);

            if (_removeButton != null)
                _removeButton.onClick.AddListener(OnRemoveHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (_infoButton != null)
                _infoButton.onClick.RemoveListener(OnInfoClickHandler);

            if (_breakButton != null)
                _breakButton.onClick.RemoveListener(OnBreakHandler);

            if (_wearButton != null)
                _wearButton.onClick.RemoveListener(OnWearHandler);

            if (_removeButton != null)
                _removeButton.onClick.RemoveListener(OnRemoveHandler);
        }

        /// <summary>
        /// Every serialized reference used here must be assigned, since none are null-checked. The
        /// params, bonuses and types lists may be null, which leaves those rows as they were.
        /// </summary>
        public void SetData(DescriptionThingEntity data)
        {
            _data =data;

            _txtName.text = data.Title;

            AsyncImageUtils.SetSprite(_image, data.IconSprite);
            AsyncImageUtils.SetSprite(_background, data.BackgroundSprite);

            _breakButtonLabel.text = data.BreakButtonText;
            _wearButtonLabel.text = data.WearButtonText;
            _removeButtonLabel.text = data.RemoveButtonText;
            _bonusTitleContainerText.text = data.BonusesTitleText;

            // Visibility follows the entity's flags; the bonus title shares BonusesEnable with the
            // bonus list, so both show or hide together.
            _breakButton.gameObject.SetActive(data.BreakButtonEnable);
            _wearButton.gameObject.SetActive(data.WearButtonEnable);
            _runeContainer.gameObject.SetActive(data.RunesEnable);
            _bonusContainer.gameObject.SetActive(data.BonusesEnable);
            _bonusTitleContainer.gameObject.SetActive(data.BonusesEnable);
            _typeContainer.gameObject.SetActive(data.TypesEnable);
            _removeButton.gameObject.SetActive(data.RemoveButtonEnable);
            _infoButton.gameObject.SetActive(data.InfoButtonEnable);

            // WearButtonGrey drives the shader switcher's IsDisable, separately from whether the
            // wear button is shown.
            _shader.IsDisable = data.WearButtonGrey;
            
            SetRunes(data.Runes);
            SetParams(data.Params);
            SetBonuses(data.Bonuses);
            SetTypes(data.Types);
        }


        public int Id { get { return _data.Id; } }

        public IEnumerable<ALocalizedField> LocalizedFields
        {
            // The true flag includes inactive children, so texts inside hidden sections are also
            // returned.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        /// <summary>
        /// Runes are not created or destroyed: each existing rune view, active or not, gets the
        /// entry at its own position, so data must hold at least as many entries as there are rune
        /// views.
        /// </summary>
        private void SetRunes(List<DescriptionThingRuneEntity> data)
        {
            var views = _runeContainer.GetComponentsInChildren<DescriptionThingRuneView>(true);
            var i = 0;
            foreach (var view in views)
            {
                // Removing before adding keeps one subscription per rune view when SetData is
                // called again on the same window.
                view.OnClick -= _onRuneClick.Invoke;
                view.OnInfoClick -= _onRuneInfoClickListener.Invoke;
                view.SetData(data[i++]);
                view.OnClick += _onRuneClick.Invoke;
                view.OnInfoClick += _onRuneInfoClickListener.Invoke;
            }
        }

        /// <summary>
        /// Reuses the active parameter rows in order, creates rows from _paramPrefab when data is
        /// longer, and destroys rows past the end when data is shorter. For example, 3 rows and 5
        /// entries reuse 3 rows and add 2, while 5 rows and 2 entries reuse 2 rows and destroy rows
        /// 2 to 4.
        /// </summary>
        private void SetParams(List<DescriptionThingParamEntity> data)
        {
            if (data == null)
            {
                return;
            }
            // Without the true flag only active rows are found, so inactive rows are neither
            // reused nor destroyed.
            var views = _paramContainer.GetComponentsInChildren<DescriptionThingParamView>();
            var list = new List<DescriptionThingParamView>(views);
            int i;
            for (i = 0; i < data.Count; i++)
            {
                if (list.Count <= i)
                {
                    var obj = Instantiate(_paramPrefab);
                    var view = obj.GetComponent<DescriptionThingParamView>();
                    // Assigning parent keeps the world transform, so the local scale is reset to
                    // one afterwards to undo any scale taken on from the container.
                    view.transform.parent = _paramContainer.transform;
                    view.transform.localScale = Vector3.one;
                    list.Add(view);
                }
                else
                {
                    // A reused row is disposed before it receives its new entry.
                    list[i].Dispose();
                }
                list[i].SetData(data[i]);
            }

            // Here i starts at data.Count, so only rows beyond the data are destroyed; when data
            // is longer than the rows, this loop does not run.
            for (; i < views.Length; i++)
            {
                Destroy(views[i].gameObject);
            }
        }

        /// <summary>
        /// Uses the same reuse, create and destroy scheme as SetParams, applied to the bonus
        /// container.
        /// </summary>
        private void SetBonuses(List<DescriptionThingParamEntity> data)
        {
            if (data == null)
            {
                return;
            }
            var views = _bonusContainer.GetComponentsInChildren<DescriptionThingParamView>();
            var list = new List<DescriptionThingParamView>(views);
            int i;
            for (i = 0; i < data.Count; i++)
            {
                if (list.Count <= i)
                {
                    var obj = Instantiate(_bonusPrefab);
                    var view = obj.GetComponent<DescriptionThingParamView>();
                    view.transform.parent = _bonusContainer.transform;
                    view.transform.localScale = Vector3.one;
                    list.Add(view);
                }
                else
                {
                    list[i].Dispose();
                }
                list[i].SetData(data[i]);
            }
            
            for (;i < views.Length; i++)
            {
                Destroy(views[i].gameObject);
            }
        }

        /// <summary>
        /// Uses the same scheme again, for the type container.
        /// </summary>
        private void SetTypes(List<DescriptionThingParamEntity> data)
        {
            if (data == null)
            {
                return;
            }
            var views = _typeContainer.GetComponentsInChildren<DescriptionThingParamView>();
            var list = new List<DescriptionThingParamView>(views);
            int i;
            for (i = 0; i < data.Count; i++)
            {
                if (list.Count <= i)
                {
                    var obj = Instantiate(_bonusPrefab);
                    var view = obj.GetComponent<DescriptionThingParamView>();
                    view.transform.parent = _typeContainer.transform;
                    view.transform.localScale = Vector3.one;
                    list.Add(view);
                }
                else
                {
                    list[i].Dispose();
                }
                list[i].SetData(data[i]);
            }

            for (; i < views.Length; i++)
            {
                Destroy(views[i].gameObject);
            }
        }

        /// <summary>
        /// These handlers are what OnEnable attaches to the buttons; each forwards the click to the
        /// matching event's listener.
        /// </summary>
        private void OnBreakHandler()
        {
            _onBreakClick.Invoke();
        }

        private void OnWearHandler()
        {
            _onWearClick.Invoke();
        }

        private void OnRemoveHandler()
        {
            _onRemoveClick.Invoke();
        }

        private void OnInfoClickHandler()
        {
            _onInfoClick.Invoke();
        }
    }
}
