/*
 * Shows running processes as a pool of ProcessView rows, with a count label and a scroll area that
 * two toggles can collapse or expand. AddProcess goes through AddProcessItem, which refreshes the
 * row already holding the same process, otherwise reuses a free row, otherwise instantiates the
 * prefab. UpdateProcessView re-evaluates each row on every call: it hides rows not allowed on the
 * map, retires rows whose time has run out and updates the timers of the rest. Every change in the
 * visible count passes through UpdateProcessQuantity, which shows or hides the whole panel. Row
 * clicks and toggle changes are re-raised as this view's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

using Pirates.Types;
using Pirates.Utilities;
using Pirates.UI.ProgressPanel;

namespace Pirates.UI
{
    public class ProgressPanelView : MonoBehaviour, IDisposable
    {
        public event System.Action<Process> OnButtonClick;
        public event System.Action<Process> OnItemClick;
        public event System.Action<bool> OnToggleClick;

        [SerializeField]
        private Text _extendText;
        [SerializeField]
        private Text _collapseText;
        [SerializeField]
        private Text _processQuantity;
        [SerializeField]
        private Transform _processItemWrapper;
        [SerializeField]
        private ProcessView _processItemPrefab;
        [SerializeField]
        private Toggle _switchToggle;
        [SerializeField]
        private Toggle _switchToggleWide;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private VerticalLayoutGroup _verticalLayoutGroup;
        [SerializeField]
        private LayoutElement _layoutElement;
        [SerializeField]
        private VerticalLayoutGroup _maskVerticalLayoutGroup;
        [SerializeField]
        private LayoutElement _maskLayoutElement;
        [SerializeField]
        private int _maxListScrollItems;
        [SerializeField]
        private GameObject _wideWrapper;

        /// <summary>
        /// Row pool: nothing in this class removes rows from this list. Finished rows are
        /// deactivated and marked done, and they stay available for reuse.
        /// </summary>
        private List<ProcessView> _processItems = new List<ProcessView>();
        private ProgressPanelEntities _progressPanelEntities;
        /// <summary>
        /// True only while ToggleCondition assigns the toggle. The onValueChanged chain that the
        /// assignment triggers still does the layout work, but it does not raise OnToggleClick.
        /// </summary>
        private bool _stopToggleEvent;

        private void OnButtonClickHandler(Process process)
        {
            if (OnButtonClick != null)
            {
                OnButtonClick(process);
            }
        }

        private void OnItemClickHandler(Process process)
        {
            if (OnItemClick != null)
            {
                OnItemClick(process);
            }
        }

        private void OnToggleClickHandler(bool isOn)
        {
            if (_stopToggleEvent)
            {
                return;
            }
            if (OnToggleClick != null)
            {
                OnToggleClick(isOn);
            }
        }

        /// <summary>
        /// Reads false when no toggle is assigned. The setter relies on Toggle.isOn invoking
        /// onValueChanged synchronously, so ToggleSwitch runs while _stopToggleEvent is still true.
        /// </summary>
        public bool ToggleCondition
        {
            get
            {
                if (!_switchToggle) return false;
                return _switchToggle.isOn;
            }
            set
            {
                if (!_switchToggle) return;
                _stopToggleEvent = true;
                _switchToggle.isOn = value;
                _stopToggleEvent = false;
            }
        }
        public TimeFormat TimeFormat { get; set; }
        public ProgressPanelEntities ProgressPanelEntities
        {
            get
            {
                return _progressPanelEntities;
            }
            set
            {
                _progressPanelEntities = value;
                SetEntities();
            }
        }
        /// <summary>
        /// Wide view simply means the wide wrapper object is active. Without a wrapper it reads
        /// false, and setting it does nothing.
        /// </summary>
        public bool WideView { get { return _wideWrapper && _wideWrapper.activeSelf; } set { if (_wideWrapper) { _wideWrapper.SetActive(value); } } }
        public int ProcessQuantity
        {
            get
            {
                if (_processItems.IsNullOrEmpty())
                {
                    return 0;
                }
                // Counts rows that are neither done nor hidden. Unity's overloaded null check also
                // skips rows whose objects were destroyed.
                return _processItems.Where(i => i != null && !i.IsDone && !i.IsHidden).Count();
            }
        }

        /// <summary>
        /// Only recounts, which refreshes the label and the panel's visibility. It does not release
        /// rows or listeners.
        /// </summary>
        public void Dispose()
        {
            UpdateProcessQuantity();
        }
        /// <summary>
        /// Returns the first row in list order, whatever its state, or null when the pool is empty.
        /// </summary>
        internal Button FirstProcessActionButton { get { return _processItems.Count > 0 ? _processItems[0].Button : null; } }
        public void AddProcess(Process process)
        {
            if (!process) return;
            AddProcessItem(process);
            // The list is opened through ToggleCondition, so this programmatic change does not
            // raise OnToggleClick.
            if (!ToggleCondition)
            {
                ToggleCondition = true;
            }
        }
        public void UpdateProcessView(bool isOnMap)
        {
            for (int i = 0; i < _processItems.Count; i++)
            {
                // Rows that are missing or already retired are skipped.
                if (!_processItems[i] || _processItems[i].IsDone) continue;
                var canShow = ShowProcess(_processItems[i].Process, isOnMap);
                // Only a change in visibility touches the GameObject and the count. On the map,
                // for example, a BldngUpgrade row is hidden once, and later calls just skip it.
                if (_processItems[i].IsHidden != !canShow)
                {
                    _processItems[i].gameObject.SetActive(canShow);
                    _processItems[i].IsHidden = !canShow;
                    UpdateProcessQuantity();
                }
                // A hidden row keeps its process even after its time has run out; it is retired
                // only once it is shown again.
                if (!canShow)
                {
                    continue;
                }
                // A row whose remaining time reaches 0 is cleared, deactivated and marked done.
                // IsHidden is set to false so that the second loop of AddProcessItem treats the
                // row as free.
                if (_processItems[i].Process != null && _processItems[i].Process.IRemainingTime != null && _processItems[i].Process.IRemainingTime.RemainingTime <= 0f)
                {
                    _processItems[i].Process = null;
                    _processItems[i].gameObject.SetActive(false);
                    _processItems[i].IsDone = true;
                    _processItems[i].IsHidden = false;
                    UpdateProcessQuantity();
                }
                else
                {
                    _processItems[i].UpdateTime();
                }
            }
        }
        /// <summary>
        /// Only active rows get the new flag and a refresh; hidden and retired rows keep their old
        /// value.
        /// </summary>
        public void ClanStatusChanged(bool isClan)
        {
            foreach (var item in _processItems)
            {
                if (!item || !item.gameObject.activeSelf) continue;
                if (item.Process != null)
                {
                    item.Process.IsInClan = isClan;
                }
                item.RefreshData();
            }
        }
        /// <summary>
        /// Same rule as ClanStatusChanged: inactive rows are skipped.
        /// </summary>
        public void BaseUnderAttackStatusChanged(bool isUnderAttack)
        {
            foreach (var item in _processItems)
            {
                if (!item || !item.gameObject.activeSelf) continue;
                if (item.Process != null)
                {
                    item.Process.IsUnderAttack = isUnderAttack;
                }
                item.RefreshData();
            }
        }
        /// <summary>
        /// Marks help as requested on the first row whose object id matches and whose process type
        /// fits the summary according to IsProcess, then stops. A null summary is ignored.
        /// </summary>
        public void ClanHelpManagerHelp(global::Net.Summary.ActionSummary data)
        {
            if (data == null)
            {
                return;
            }
            foreach (var item in _processItems)
            {
                if (!item) continue;
                if (item.Process != null && item.Process.ObjectID == data.objectId && IsProcess(data.objectType, data.actionType, item.Process.ProcessType))
                {
                    item.Process.IsHelpRequested = true;
                    item.RefreshData();
                    break;
                }
            }
        }
        /// <summary>
        /// Collapses the list without raising OnToggleClick, then deactivates the wide wrapper.
        /// </summary>
        public void HideAndSetSmallView()
        {
            ToggleCondition = false;
            WideView = false;
        }

        /// <summary>
        /// A row with no process never shows. Off the map every process shows; on the map only
        /// March and ReturnedMarch rows do.
        /// </summary>
        private bool ShowProcess(Process process, bool isOnMap)
        {
            if (process == null) return false;
            if (!isOnMap) return true;
            return process.ProcessType == ProcessType.March || process.ProcessType == ProcessType.ReturnedMarch;
        }
        /// <summary>
        /// Only ChangeLevel actions match. Building summaries pair with BldngChType,
        /// BldngConstruction or BldngUpgrade rows, and Card summaries pair with ResearchUpgrade
        /// rows.
        /// </summary>
        private bool IsProcess(GameObjectType type, GameActionType action, ProcessType processType)
        {
            if (action != GameActionType.ChangeLevel)
            {
                return false;
            }
            var buildingChangeLevelReq = (type == GameObjectType.Building) && ((processType == ProcessType.BldngChType) || (processType == ProcessType.BldngConstruction) || (processType == ProcessType.BldngUpgrade));
            var researchChangeLevelReq = (type == GameObjectType.Card) && (processType == ProcessType.ResearchUpgrade);
            return buildingChangeLevelReq || researchChangeLevelReq;
        }
        private void SortProcess()
        {
            if (_processItems.IsNullOrEmpty()) return;
            foreach (var process in _processItems)
            {
                if (process == null || process.IsDone)
                {
                    continue;
                }
                process.gameObject.SetActive(false);
            }
            var length = Enum.GetNames(typeof(ProcessType)).Length;
            for (int i = 0; i < length; i++)
            {
                foreach (var process in _processItems)
                {
                    if (process == null || process.IsDone || !process.Process || process.IsHidden) continue;
                    if (((int)process.Process.ProcessType) == i)
                    {
                        process.gameObject.SetActive(true);
                    }
                }
            }
        }
        private void AddProcessItem(Process process)
        {
            if (!process) return;
            foreach (var item in _processItems)
            {
                // A live row with the same process type and object id already represents this
                // process, so it is re-initialised with the new data instead of being duplicated.
                if (item == null || item.Process == null || item.IsDone) continue;
                if (item.Process.ProcessType == process.ProcessType && item.Process.ObjectID == process.ObjectID)
                {
                    item.gameObject.SetActive(true);
                    item.Initialize();
                    item.SetData(process);
                    UpdateProcessQuantity();
                    return;
                }
            }

            foreach (var item in _processItems)
            {
                if (item == null)
                {
                    continue;
                }
                // An inactive row that is not hidden is a free slot, such as a retired row. Hidden
                // rows are inactive too, but they still belong to a running process, so they are
                // excluded here.
                if (!item.IsHidden && !item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    item.Initialize();
                    item.SetData(process);
                    UpdateProcessQuantity();
                    return;
                }
            }

            // A new row is created only when none can be reused. It takes the current entities and
            // time format, its clicks are forwarded as this view's events, and it is parented
            // under the wrapper when one exists.
            if (!_processItemPrefab) return;
            var processItem = Instantiate(_processItemPrefab);
            if (!processItem) return;
            _processItems.Add(processItem);
            UpdateProcessQuantity();
            processItem.Initialize();
            processItem.ProgressPanelEntities = _progressPanelEntities;
            processItem.TimeFormat = TimeFormat;
            processItem.OnItemClick += OnItemClickHandler;
            processItem.OnButtonClick += OnButtonClickHandler;
            if (_processItemWrapper != null)
            {
                _processItemWrapper.gameObject.AddChild(processItem.gameObject, false);
                processItem.transform.localScale = Vector3.one;
            }
            processItem.SetData(process);

        }
        /// <summary>
        /// With zero visible rows, the whole panel and the scroll area are hidden. In wide view the
        /// list is re-laid out and both toggles are switched on directly. Unlike ToggleCondition,
        /// this runs ToggleSwitch with the flag clear, so OnToggleClick can fire.
        /// </summary>
        private void UpdateProcessQuantity()
        {
            if (!_processQuantity) return;
            var count = ProcessQuantity;
            _processQuantity.text = count.ToString();
            gameObject.SetActive(count != 0);
            if (count == 0)
            {
                if (_scrollRect)
                {
                    _scrollRect.gameObject.SetActive(false);
                }
                return;
            }
            if (WideView)
            {
                UpdateView();
                if (_switchToggle && !_switchToggle.isOn)
                {
                    _switchToggle.isOn = true;
                }
                if (_switchToggleWide && !_switchToggleWide.isOn)
                {
                    _switchToggleWide.isOn = true;
                }
            }
        }
        /// <summary>
        /// Called by the ProgressPanelEntities setter. It writes the expand and collapse captions
        /// and passes the entities to every existing row; rows created later receive them in
        /// AddProcessItem.
        /// </summary>
        private void SetEntities()
        {
            if (!ProgressPanelEntities) return;
            if (_extendText)
            {
                _extendText.text = ProgressPanelEntities.Expand;
            }
            if (_collapseText)
            {
                _collapseText.text = ProgressPanelEntities.Collapse;
            }
            if (_processItems.IsNullOrEmpty()) return;
            foreach (var item in _processItems)
            {
                if (!item) continue;
                item.ProgressPanelEntities = ProgressPanelEntities;
            }
        }
        /// <summary>
        /// Shared listener of both toggles. Trace for a click that turns the wide toggle on while
        /// the main toggle is off: the first call sets the main toggle and returns, and that
        /// assignment re-enters this method. In the nested call both toggles agree, so it runs
        /// UpdateView and raises the event. The layout work therefore runs once, in the innermost
        /// call.
        /// </summary>
        private void ToggleSwitch(bool isOn)
        {
            if (_switchToggle && _switchToggle.isOn != isOn)
            {
                _switchToggle.isOn = isOn;
                return;
            }
            if (_switchToggleWide && _switchToggleWide.isOn != isOn)
            {
                _switchToggleWide.isOn = isOn;
                return;
            }
            // Collapsing only hides the scroll area; the rows keep their state.
            if (!isOn)
            {
                if (_scrollRect)
                {
                    _scrollRect.gameObject.SetActive(false);
                }
                OnToggleClickHandler(isOn);
                return;
            }
            UpdateView();
            OnToggleClickHandler(isOn);
        }
        /// <summary>
        /// With _maxListScrollItems = 3, four visible rows make isSmallList false, so the two
        /// LayoutElements are enabled in place of the two vertical layout groups. Three rows or
        /// fewer reverse this.
        /// </summary>
        private void UpdateView()
        {
            var isSmallList = ProcessQuantity <= _maxListScrollItems;
            if (_scrollRect)
            {
                _scrollRect.gameObject.SetActive(true);
            }
            if (_verticalLayoutGroup)
            {
                _verticalLayoutGroup.enabled = isSmallList;
            }
            if (_layoutElement)
            {
                _layoutElement.enabled = !isSmallList;
            }
            if (_maskVerticalLayoutGroup)
            {
                _maskVerticalLayoutGroup.enabled = isSmallList;
            }
            if (_maskLayoutElement)
            {
                _maskLayoutElement.enabled = !isSmallList;
            }
        }

        private void Start()
        {
            if (_switchToggle)
            {
                _switchToggle.onValueChanged.AddListener(ToggleSwitch);
            }
            if (_switchToggleWide)
            {
                _switchToggleWide.onValueChanged.AddListener(ToggleSwitch);
            }
            // The first count hides the panel when it starts with no rows.
            UpdateProcessQuantity();
        }
        /// <summary>
        /// Detaches the toggle listeners and the click handlers of every pooled row.
        /// </summary>
        private void OnDestroy()
        {
            if (_switchToggle)
            {
                _switchToggle.onValueChanged.RemoveListener(ToggleSwitch);
            }
            if (_switchToggleWide)
            {
                _switchToggleWide.onValueChanged.RemoveListener(ToggleSwitch);
            }
            foreach (var item in _processItems)
            {
                if (!item) continue;
                item.OnButtonClick -= OnButtonClickHandler;
                item.OnItemClick -= OnItemClickHandler;
            }
        }
    }
}
