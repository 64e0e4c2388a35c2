/*
 * View for the after-fight report window. The mediator first assigns ReportAfterFightEntity, then
 * calls SetUnitsData to build pooled rows under one of two wrappers chosen by count, and SetData
 * to apply icon, localized labels, title and resource values. Button clicks are re-raised as
 * OnDetailsClick and OnOkClick. ReportAfterFightEntity must be assigned before SetData, because
 * Localization reads it without a null check.
 */
using System.Collections.Generic;
using ReportAfterFight.Data;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;
using Pirates;
using Pirates.Utilities;
namespace Pirates.UI.Views
{
    public class ReportAfterFightView : BaseWindowView
    {
        public event System.Action OnDetailsClick;
        public event System.Action OnOkClick;

        [SerializeField]
        private Button _okButton;
        
        [Header("Title text colors")]
        [SerializeField]
        private Color _winColor;
        [SerializeField]
        private Color _lossColor;
        
        [Header("Labels")]
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _getResourceLbl;
        [SerializeField]
        private Text _troopsLostLbl;
        /// <summary>
        /// SetResourceValue fills these by fixed index 0 to 4, so the inspector order must match
        /// the tooltip.
        /// </summary>
        [SerializeField]
        [Header("Resource label")]
        [Tooltip("0-food,1-wood,2-iron,3-stone,4-gold")]
        private Text[] _resourceLbls;
        [Header("Button block")]
        [SerializeField]
        private Button _detailsButton;
        [SerializeField]
        private Text _detailsButtonLbl;
        [SerializeField]
        private Text _closeButtonLbl;
       
        [Tooltip("If units less then 12")]
        [Header("Units part")]
        [SerializeField]
        private GameObject _unitsWrapper;
        [Tooltip("if units more then 12")]
        [SerializeField]
        private GameObject _unitsWrapperBig;
        [SerializeField]
        [Tooltip("big wrapper")]
        private GameObject _wrapperBig;
        [SerializeField]
        private LostUnitsView _lostUnitsView;

        [SerializeField]
        private Text _unitHealHint;
        [SerializeField]
        private GameObject _hintBack;

        /// <summary>
        /// Tracks rows taken from the pool, so CleanCollection can return them before the next
        /// rebuild.
        /// </summary>
        private List<LostUnitsView> _units = new List<LostUnitsView>();
        /// <summary>
        /// Threshold for the small wrapper. Up to 12 rows use it, and 13 or more use the big one.
        /// </summary>
        private readonly int _wrapperUnitsQuantity = 12;

        private void OnDetailsClickHandler()
        {
            if (OnDetailsClick != null)
            {
                OnDetailsClick();
            }
        }

        private void OnOkClickHandler()
        {
            if (OnOkClick != null)
            {
                OnOkClick();
            }
        }

        public AsyncSprite Icon
        {
            set
            {
                if (_icon)
                {
                    _icon.SetSprite(value);
                }
            }
        }
        
        public ReportAfterFightEntity ReportAfterFightEntity { get; set; }

        /// <summary>
        /// A null report is ignored. Otherwise the icon, labels, title and resources are all
        /// refreshed.
        /// </summary>
        public void SetData(ReportAfterFightData data)
        {
            if (data == null)
            {
                return;
            }

            Icon = data.Icon;
            Localization();
            SetTitleText(data.IsWin, data.IsAgressor);
            SetResourceValue(data);
        }

        #region UnitView

        public void SetUnitsData(UnitWindowData[] data)
        {
            // With no units, the troops label and the hint are hidden and the old rows go back
            // to the pool.
            bool hasUnits = !data.IsNullOrEmpty();

            if (_troopsLostLbl)
            {
                _troopsLostLbl.enabled = hasUnits;
            }
            if (_unitHealHint)
            {
                _unitHealHint.enabled = hasUnits;
            }

            if (_hintBack)
            {
                _hintBack.SetActive(hasUnits);
            }
            
            if (!hasUnits)
            {
                CleanCollection();
                return;
            }
            
            // Old rows are pooled first, so repeated calls do not stack rows.
            CleanCollection();
            // The wrapper choice uses the full array length, including entries that are skipped
            // below.
            GameObject wrapper = GetUnitsWrapper(data.Length);
            foreach (var d in data)
            {
                if (!d)
                {
                    continue;
                }

                // Each row is a new instance of the _lostUnitsView template. Null results are
                // skipped and not tracked.
                LostUnitsView lostUnitsView = _lostUnitsView.GetInstance<LostUnitsView>();
                if (!lostUnitsView)
                {
                    continue;
                }
                _units.Add(lostUnitsView);

                // Parents the row under the chosen wrapper, passing false to AddChild.
                wrapper.AddChild(lostUnitsView.gameObject, false);

                lostUnitsView.Icon = d.Icon;
                lostUnitsView.UnitsValue = d.UnitInfo;
                lostUnitsView.Name = d.Name;
                lostUnitsView.UnitsValueWide = d.UnitsInfoWide;

            }

        }

        /// <summary>
        /// Each assignment is skipped when its label is unassigned, but ReportAfterFightEntity
        /// itself must not be null.
        /// </summary>
        private void Localization()
        {
            if (_troopsLostLbl)
                _troopsLostLbl.text = ReportAfterFightEntity.TroopsLost;
            if (_detailsButtonLbl)
                _detailsButtonLbl.text = ReportAfterFightEntity.Details;
            if (_closeButtonLbl)
                _closeButtonLbl.text = ReportAfterFightEntity.Close;
            if (_unitHealHint)
                _unitHealHint.text = ReportAfterFightEntity.UnitResurrectionHint;
        }

        /// <summary>
        /// Sets win or defeat text and color, and switches the resource caption between collected
        /// when aggressor and lost otherwise. Nothing happens without a title or entity.
        /// </summary>
        private void SetTitleText(bool isWin, bool isAgressor)
        {
            if (!_title || !ReportAfterFightEntity)
            {
                return;
            }

            _title.text = isWin ? ReportAfterFightEntity.Win : ReportAfterFightEntity.Defeat;
            _title.color = isWin ? _winColor : _lossColor;

            if (_getResourceLbl)
            {
                _getResourceLbl.text = isAgressor ? ReportAfterFightEntity.ResourceCollected : ReportAfterFightEntity.ResourceLost;
            }
        }
        #endregion

        #region ResourceData
        
        /// <summary>
        /// Each slot is checked for range and null, so a shorter or partly empty array just leaves
        /// the missing resources unset.
        /// </summary>
        private void SetResourceValue(ReportAfterFightData data)
        {
            if (data == null || _resourceLbls.IsNullOrEmpty())
            {
                return;
            }

            if (_resourceLbls.IsIndexInRange(0) && _resourceLbls[0] != null)
            {
                _resourceLbls[0].text = GetPrefix(data.Food, data.IsWin);
            }

            if (_resourceLbls.IsIndexInRange(1) && _resourceLbls[1] != null)
            {
                _resourceLbls[1].text = GetPrefix(data.Wood, data.IsWin);
            }

            if (_resourceLbls.IsIndexInRange(2) && _resourceLbls[2] != null)
            {
                _resourceLbls[2].text = GetPrefix(data.Iron, data.IsWin);
            }
            
            if (_resourceLbls.IsIndexInRange(3) && _resourceLbls[3] != null)
            {
                _resourceLbls[3].text = GetPrefix(data.Stone, data.IsWin);
            }
            
            if (_resourceLbls.IsIndexInRange(4) && _resourceLbls[4] != null)
            {
                _resourceLbls[4].text = GetPrefix(data.Gold, data.IsWin);
            }
        }

        /// <summary>
        /// Zero gets no sign, and otherwise the sign depends only on isWin. For example, 1500 with
        /// a win gives "+" followed by PriceFormat.Format(1500), and with a loss gives "-" followed
        /// by the same text.
        /// </summary>
        private string GetPrefix(int val, bool isWin)
        {
            string prefix;
            if (val == 0)
            {
                prefix = string.Empty;
            }
            else
            {
                prefix = isWin ? "+" : "-";
            }

            return string.Format("{0}{1}", prefix, PriceFormat.Format(val));
        }
        #endregion

        /// <summary>
        /// Returns every tracked row to the pool, skipping destroyed ones, and then empties the
        /// list.
        /// </summary>
        private void CleanCollection()
        {
            foreach (LostUnitsView unitsView in _units)
            {
                if (!unitsView)
                {
                    continue;
                }

                unitsView.PutInPool();
            }

            _units.Clear();
        }

        /// <summary>
        /// Returns _unitsWrapper for up to 12 rows and _wrapperBig otherwise. It activates
        /// _unitsWrapper and deactivates _unitsWrapperBig, or the reverse.
        /// </summary>
        private GameObject GetUnitsWrapper(int totalUnitsQuantity)
        {
            bool isWrapperView = totalUnitsQuantity <= _wrapperUnitsQuantity;
            GameObject wrapper = isWrapperView ? _unitsWrapper : _wrapperBig;
            
            if (_unitsWrapper)
            {
                _unitsWrapper.SetActive(isWrapperView);
            }

            if (_unitsWrapperBig)
            {
                _unitsWrapperBig.SetActive(!isWrapperView);
            }
            return wrapper;
        }
        
        private void Start()
        {
            if (_detailsButton)
            {
                _detailsButton.onClick.AddListener(OnDetailsClickHandler);
            }

            if (_okButton)
            {
                _okButton.onClick.AddListener(OnOkClickHandler);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes only this view's own handlers, leaving other button listeners in place.
            if (_detailsButton)
            {
                _detailsButton.onClick.RemoveListener(OnDetailsClickHandler);
            }
            if (_okButton)
            {
                _okButton.onClick.RemoveListener(OnOkClickHandler);
            }
        }
    }
}
