/*
 * Displays the enemy battle HUD: text fields, a count slider with plus and minus counters, and a
 * horizontal row of unit placeholders padded with empty fillers to the container's width.
 * Placeholders and fillers come from a pool factory built in Awake on an inactive child and
 * collected in OnDestroy. A placeholder's list index is the index used by the update, remove and
 * select methods and sent with SELECT. At most one placeholder is selected at a time. Button and
 * slider input reaches subscribers through OneListener-backed events that are wired in OnEnable
 * and unwired in OnDisable.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pirates.UI.Windows;
using UI.Windows;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class HUDEnemyBattleView : MonoBehaviour
    {
        /// <summary>
        /// Created in Awake; supplies and takes back every placeholder and filler object.
        /// </summary>
        private PrefabPoolFactory _factory;

        [SerializeField] private ButtonLabel _closeButton;

        public string CloseButton
        {
            get { return _closeButton.text; }
            set { _closeButton.text = value; }
        }

        [SerializeField] private GameObject _timeContainer;
        [SerializeField] private Text _timeTitle;
        [SerializeField] private Text _time;
        [SerializeField] private Text _damageTitle;
        [SerializeField] private Text _damage;
        [SerializeField] private Text _name;
        [SerializeField] private Text _clanName;
        [SerializeField] private Text _rating;
        [SerializeField] private GerbView _clanIcon;
        [SerializeField] private Button _userButton;
        [SerializeField] private Button _clanButton;
        [SerializeField] private GameObject _sliderContainer;
        [SerializeField] private Text _maxTitle;
        [SerializeField] private Slider _slider;
        [SerializeField] private Text _sliderValue;
        [SerializeField] private GameObject _container;
        [SerializeField] private GameObject _unitPrefab;
        [SerializeField] private GameObject _emptyPrefab;
        /// <summary>
        /// Driven only by SetState, which applies the keys none, my and clan.
        /// </summary>
        [SerializeField] private MVC.Unity.StateMachines _stateMachines;
        [SerializeField] private RectTransform _scrollContaineRectTransform;
        [SerializeField] private ButtonCounter _minus;
        [SerializeField] private ShaderSwitcher _minusShaderSwitcher;
        [SerializeField] private ButtonCounter _plus;
        [SerializeField] private ShaderSwitcher _plusShaderSwitcher;
        [SerializeField] private Text _squadsLeft;
        [SerializeField] private Text _squadsLeftTitle;

        public bool SliderEnabled
        {
            get { return _sliderContainer.activeSelf; }
            set { _sliderContainer.SetActive(value); }
        }

        internal Slider SliderComponent { get { return _slider; } }

        /// <summary>
        /// Receives the slider position as a fraction of its maximum, raised alongside SLIDER.
        /// </summary>
        private readonly OneListener<float> _onSliderValueChangeListener = new OneListener<float>();
        public event Action<float> ON_SLIDER_VALUE_CHANGE
        {
            add { _onSliderValueChangeListener.Add(value); }
            remove { _onSliderValueChangeListener.Remove(value); }
        }

        public float Slider
        {
            get { return _slider.value; }
            set
            {
                // The value is written with _lockSlider raised, so the change event Unity's Slider
                // fires for code-driven writes is ignored by OnSlider. Only user changes reach the
                // listeners.
                _lockSlider = true;
                _slider.value = value;
                _lockSlider = false;
            }
        }

        public float SliderMax
        {
            get { return _slider.maxValue; }
            set
            {
                // Changing maxValue can clamp the current value and fire a change event, so this
                // write is locked the same way.
                _lockSlider = true;
                _slider.maxValue = value;
                _lockSlider = false;
            }
        }

        public string MaxTitle
        {
            get { return _maxTitle.text; }
            set { _maxTitle.text = value; }
        }

        public string Damage
        {
            get { return _damage.text; }
            set { _damage.text = value; }
        }

        public string ClanName
        {
            get { return _clanName.text; }
            set { _clanName.text = value; }
        }

        public string DamageTitle
        {
            get { return _damageTitle.text; }
            set { _damageTitle.text = value; }
        }

        public string Time
        {
            get { return _time.text; }
            set { _time.text = value; }
        }

        public string Rating
        {
            get { return _rating.text; }
            set { _rating.text = value; }
        }

        public string TimeTitle
        {
            get { return _timeTitle.text; }
            set { _timeTitle.text = value; }
        }

        public string SliderValue
        {
            get { return _sliderValue.text; }
            set { _sliderValue.text = value; }
        }

        public string Name
        {
            get { return _name.text; }
            set { _name.text = value; }
        }

        /// <summary>
        /// Calls SetActive only when the state actually differs.
        /// </summary>
        public bool TimeEnbaled
        {
            get { return _timeContainer.activeSelf; }
            set
            {
                if (_timeContainer.activeSelf != value)
                {
                    _timeContainer.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Reads and writes the ShaderSwitcher flag of the minus counter rather than the counter
        /// itself; Plus does the same for the plus counter.
        /// </summary>
        public bool Minus
        {
            get { return _minusShaderSwitcher.IsEnable; }
            set { _minusShaderSwitcher.IsEnable = value; }
        }

        public bool Plus
        {
            get { return _plusShaderSwitcher.IsEnable; }
            set { _plusShaderSwitcher.IsEnable = value; }
        }

        public string SquadsLeft
        {
            get { return _squadsLeft.text; }
            set
            {
                // Null or empty text hides the label's grandparent object, so the whole
                // squads-left block disappears; any other text shows it.
                _squadsLeft.transform.parent.parent.gameObject.SetActive(!string.IsNullOrEmpty(value));
                _squadsLeft.text = value;
            }
        }

        public string SquadsLeftTitle
        {
            get { return _squadsLeftTitle.text; }
            set { _squadsLeftTitle.text = value; }
        }

        private readonly OneListener _userListener = new OneListener();
        public event Action USER
        {
            add { _userListener.Add(value); }
            remove { _userListener.Remove(value); }
        }

        private readonly OneListener _clanListener = new OneListener();
        public event Action CLAN
        {
            add { _clanListener.Add(value); }
            remove { _clanListener.Remove(value); }
        }

        private readonly OneListener<int> _minusListener = new OneListener<int>();
        public event Action<int> MINUS
        {
            add { _minusListener.Add(value); }
            remove { _minusListener.Remove(value); }
        }

        private readonly OneListener<int> _plusListener = new OneListener<int>();
        public event Action<int> PLUS
        {
            add { _plusListener.Add(value); }
            remove { _plusListener.Remove(value); }
        }

        private readonly OneListener<float> _sliderListener = new OneListener<float>();
        public event Action<float> SLIDER
        {
            add { _sliderListener.Add(value); }
            remove { _sliderListener.Remove(value); }
        }

        private readonly OneListener<int> _maxListener = new OneListener<int>();
        public event Action<int> MAX
        {
            add { _maxListener.Add(value); }
            remove { _maxListener.Remove(value); }
        }

        private readonly OneListener<int> _selectListener = new OneListener<int>();
        public event Action<int> SELECT
        {
            add { _selectListener.Add(value); }
            remove { _selectListener.Remove(value); }
        }

        private readonly OneListener _leaveListener = new OneListener();
        public event Action LEAVE
        {
            add { _leaveListener.Add(value); }
            remove { _leaveListener.Remove(value); }
        }

        /// <summary>
        /// A null entity hides the clan icon. Otherwise the icon is activated if needed and given
        /// the entity's content.
        /// </summary>
        public void SetClanIcon(GerbEntity entity)
        {
            if (entity == null)
            {
                _clanIcon.gameObject.SetActive(false);
            }
            else
            {
                if (!_clanIcon.gameObject.activeSelf)
                {
                    _clanIcon.gameObject.SetActive(true);
                }
                _clanIcon.SetContent(entity);
            }
        }

        public enum States
        {
            None,
            My,
            Clan
        }

        /// <summary>
        /// Kept in the same order as placeholders are added to the container; the list index is the
        /// public placeholder index.
        /// </summary>
        private readonly List<HUDEnemyBattlePlaceholder> _placeholders = new List<HUDEnemyBattlePlaceholder>();
        /// <summary>
        /// Filler objects that pad the row after the placeholders; they are never part of the
        /// indexed list.
        /// </summary>
        private readonly List<GameObject> _empties = new List<GameObject>();
        /// <summary>
        /// The single selected placeholder, or null.
        /// </summary>
        private HUDEnemyBattlePlaceholder _selected;
        /// <summary>
        /// Raised while code writes the slider, so OnSlider skips its listeners.
        /// </summary>
        private bool _lockSlider;

        public void UpdateCount(int index, string total)
        {
            var placeholder = GetPlaceholder(index);
            placeholder.Total = total;
        }

        public void UpdateHeroHpPercent(int index, float hpPercent)
        {
            var placeholder = GetPlaceholder(index);
            placeholder.HeroHpPercent = hpPercent;
        }

        public void UpdatePlaceholder(int index, HUDEnemyBattlePlaceholderEntity entity)
        {
            var placeholder = GetPlaceholder(index);
            placeholder.SetContent(entity);
        }

        /// <summary>
        /// Writes the slider's integer value into the selected placeholder; does nothing when
        /// Selected is -1.
        /// </summary>
        public void SaveCount()
        {
            if (Selected >= 0)
            {
                GetPlaceholder(Selected).Count = Count;
            }
        }

        /// <summary>
        /// If the selection points at the removed placeholder, it is dropped first. The placeholder
        /// then returns to the pool, later placeholders shift down by one index, and the fillers
        /// are topped up.
        /// </summary>
        public void RemoveAt(int index)
        {
            var placeholder = GetPlaceholder(index);
            if (placeholder == _selected)
            {
                _selected.Selected = false;
                _selected = null;
            }
            _factory.Release(placeholder.gameObject);
            _placeholders.RemoveAt(index);
            FillEmpty();
        }

        /// <summary>
        /// Reuses existing placeholders by index, creates missing ones, then releases the surplus
        /// from the end. For example, 5 placeholders and 3 entities leave indices 0 to 2. Any
        /// selection is cleared first.
        /// </summary>
        public void SetContent(HUDEnemyBattlePlaceholderEntity[] entities)
        {
            if (_selected != null)
            {
                _selected.Selected = false;
                _selected = null;
            }
            var i = 0;
            foreach (var entity in entities)
            {
                var placeholder = GetPlaceholder(i);
                placeholder.SetContent(entity);
                // The index is looked up at click time rather than captured, so it stays right
                // after RemoveAt shifts the list.
                placeholder.CLICK += () => _selectListener.Invoke(_placeholders.IndexOf(placeholder));
                i++;
            }
            while (_placeholders.Count > i)
            {
                _factory.Release(_placeholders[_placeholders.Count - 1].gameObject);
                _placeholders.RemoveAt(_placeholders.Count - 1);
            }
            // Releasing all fillers before refilling lets the new fillers be added after the
            // placeholders just created.
            ClearEmpty();
            FillEmpty();
        }

        private void ClearEmpty()
        {
            while (_empties.Count != 0)
            {
                _factory.Release(_empties[_empties.Count - 1]);
                _empties.RemoveAt(_empties.Count - 1);
            }
        }

        /// <summary>
        /// Tops the row up to the number of filler-sized slots that fit the container's current
        /// width, counting placeholders and fillers already present. Example: width 500, filler
        /// minWidth 90 and spacing 10 give ceil(500/100) = 5 slots; with 3 placeholders and no
        /// fillers, 2 fillers are added.
        /// </summary>
        private void FillEmpty()
        {
            var i = _placeholders.Count;
            i += _empties.Count;
            var spacing = _container.GetComponent<HorizontalLayoutGroup>().spacing;
            var emptyWidth = _emptyPrefab.GetComponent<LayoutElement>().minWidth;
            var maxWidth = _container.GetComponent<RectTransform>().rect.width;
            var count = Mathf.CeilToInt(maxWidth / (emptyWidth + spacing));
            for (; i < count; i++)
            {
                var empty = _factory.Instantiate(_emptyPrefab);
                AddToContainer(empty);
                _empties.Add(empty);
            }
            // Runs only when the present slots exceed the fit, and removes fillers but never
            // placeholders. With 7 placeholders in 5 slots, it empties the filler list and stops.
            for (; i > count && _empties.Count != 0; i--)
            {
                _factory.Release(_empties[_empties.Count - 1]);
                _empties.RemoveAt(_empties.Count - 1);
            }
        }

        protected virtual void OnEnable()
        {
            UIUtils.AddClickListener(_clanButton, _clanListener);
            UIUtils.AddClickListener(_userButton, _userListener);
            UIUtils.AddValueChangeListener(_slider, OnSlider);
            UIUtils.AddClickListener(_closeButton, _leaveListener);
            // Both the counting and the end events of each counter go to the same listener, so
            // subscribers get the int either way.
            _plus.COUNT += _plusListener.Invoke;
            _plus.END += _plusListener.Invoke;
            _minus.COUNT += _minusListener.Invoke;
            _minus.END += _minusListener.Invoke;
        }

        protected virtual void OnDisable()
        {
            UIUtils.RemoveClickListener(_clanButton, _clanListener);
            UIUtils.RemoveClickListener(_userButton, _userListener);
            UIUtils.RemoveValueChangeListener(_slider, OnSlider);
            UIUtils.RemoveClickListener(_closeButton, _leaveListener);
            _plus.COUNT -= _plusListener.Invoke;
            _plus.END -= _plusListener.Invoke;
            _minus.COUNT -= _minusListener.Invoke;
            _minus.END -= _minusListener.Invoke;
            // SELECT and MAX subscribers are dropped on disable and must be added again after the
            // view is re-enabled. The other events keep their subscribers until OnDestroy.
            _selectListener.RemoveAll();
            _maxListener.RemoveAll();
        }

        protected virtual void OnDestroy()
        {
            _clanListener.RemoveAll();
            _userListener.RemoveAll();
            _maxListener.RemoveAll();
            _selectListener.RemoveAll();
            _sliderListener.RemoveAll();
            _leaveListener.RemoveAll();
            _minusListener.RemoveAll();
            _plusListener.RemoveAll();
            _factory.Collect();
        }

        private void Awake()
        {
            // The inactive "Pool" child under this view is handed to the factory as its holder
            // object.
            var obj = new GameObject("Pool");
            obj.SetActive(false);
            obj.transform.SetParent(transform, false);
            _factory = new PrefabPoolFactory(obj);
        }

        /// <summary>
        /// Ignored while _lockSlider is set. Otherwise it forwards the raw value to SLIDER and the
        /// fraction to ON_SLIDER_VALUE_CHANGE; for example, value 30 with maximum 120 sends 0.25.
        /// </summary>
        private void OnSlider(float value)
        {
            if (!_lockSlider)
            {
                _sliderListener.Invoke(value);
                _onSliderValueChangeListener.SafeInvoke(Slider / SliderMax);
            }
        }

        /// <summary>
        /// Returns the placeholder at index when it exists. Otherwise it instantiates one, appends
        /// it at position Count and returns it; for example, with 2 placeholders, index 2 creates
        /// the third.
        /// </summary>
        internal HUDEnemyBattlePlaceholder GetPlaceholder(int index)
        {
            if (_placeholders.Count > index)
            {
                return _placeholders[index];
            }
            var result = _factory.Instantiate<HUDEnemyBattlePlaceholder>(_unitPrefab);
            _placeholders.Add(result);
            AddToContainer(result.gameObject);
            return result;
        }

        private void AddToContainer(GameObject child)
        {
            _container.AddChild(child, false);
        }

        /// <summary>
        /// Always clears the current selection first. An index outside 0 to Count-1, such as the -1
        /// used by Unselect, then leaves nothing selected.
        /// </summary>
        public void Select(int index)
        {
            if (_selected != null)
            {
                _selected.Selected = false;
                _selected = null;
            }

            if (_placeholders.Count > index && index >= 0)
            {
                var item = _placeholders[index];
                if (_selected != item)
                {
                    _selected = item;
                    _selected.Selected = true;
                }
            }
        }

        public void SelectFirst()
        {
            Select(0);
        }

        public void Unselect()
        {
            Select(-1);
        }

        /// <summary>
        /// Recomputed with IndexOf on each read, so it follows removals; -1 means no selection.
        /// </summary>
        public int Selected
        {
            get
            {
                if (_selected != null)
                {
                    return _placeholders.IndexOf(_selected);
                }
                return -1;
            }
        }

        public int Count
        {
            // Truncates the slider value; for example, 12.7 gives 12.
            get { return (int)Slider; }
        }
        public void SetState(States state)
        {
            switch (state)
            {
                case States.None:
                    _stateMachines.Apply("none");
                    break;
                case States.My:
                    _stateMachines.Apply("my");
                    break;
                case States.Clan:
                    _stateMachines.Apply("clan");
                    break;
            }
        }

    }
    /// <summary>
    /// Data that one placeholder is filled from by SetContent or UpdatePlaceholder.
    /// </summary>
    public class HUDEnemyBattlePlaceholderEntity
    {
        public string MaxButton;
        public string Current;
        public string Total;
        public AsyncSprite Icon;
        public bool MaxEnabled;
        public bool IsHero;
        public int Hp;
        public int TotalHp;
    }
}
