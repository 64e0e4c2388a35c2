/*
 * Builds a research tree in Unity UI from level records. SetData starts a coroutine that gathers
 * every leaf and connection record, then lays out item views and connection views on a grid
 * derived from item size and spacing. Item views are reused by index from _list and looked up by
 * record id in _leafs, so the progress methods only reach ids placed by the latest layout.
 * Connection prefabs are registered per ConnectionBackgroundType in Awake, which must run before
 * SetData or Dispose. The _cleared flag makes Clear and its helpers run once until the next update
 * resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Components
{
    /// <summary>
    /// Integer offset returned by ConnectionPoint; its y is still positive and is negated when
    /// applied.
    /// </summary>
    internal struct Point
    {
        public int x;
        public int y;
    }

    public class TreeComponent : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Raised with the record id an item view reports, relayed through OnItemClick.
        /// </summary>
        public event Action<Int32> ITEM_CLICK
        {
            add { _onItemClick.Add(value); }
            remove { _onItemClick.Remove(value); }
        }

        [HeaderAttribute("SETTINGS")]
        [SerializeField] private Int32 _spacingX = 10;
        [SerializeField] private Int32 _spacingY = 124;
        [SerializeField] private Int32 _maxItemsInRow = 3;
        [SerializeField] private Int32 _item_width = 345;
        [SerializeField] private Int32 _item_height = 440;
        [SerializeField] private GameObject _researchItemPrefab;
        /// <summary>
        /// Connection views are parented here, and SetContainerSize resizes this object's
        /// RectTransform.
        /// </summary>
        [SerializeField] private GameObject _treeContainer;
        /// <summary>
        /// Leaf views are parented here, and SetPosition moves it vertically.
        /// </summary>
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private GameObject _preloader;
        /// <summary>
        /// Added to every y before it is negated, so the whole tree shifts down by this amount.
        /// </summary>
        [SerializeField] private Int32 _topOffset;

        [HeaderAttribute("CONNECTIONS")]
        [SerializeField] private GameObject topConnection;

        [SerializeField] private GameObject oneTwoConnection;
        [SerializeField] private GameObject oneTreeConnection;
        [SerializeField] private GameObject twoOneConnection;
        [SerializeField] private GameObject twoTwoConnection;
        [SerializeField] private GameObject twoTreeConnection;
        [SerializeField] private GameObject treeOneConnection;
        [SerializeField] private GameObject treeTwoConnection;
        [SerializeField] private GameObject treeTreeConnection;
        [SerializeField] private GameObject sideConnection;
        [SerializeField] private GameObject twoTwoLittleConnection;
        [SerializeField] private GameObject hugeConnection;

        /// <summary>
        /// Fixed pixel offsets that ConnectionPoint uses to align connection art with items; these
        /// are not exposed in the inspector.
        /// </summary>
        private Int32 _itemOffset = 66;
        private Int32 _sideItemXOffset = 163;
        private Int32 _sideItemYOffset = 186;
        private Int32 _topItemXOffset = 172;
        private Int32 _topItemYOffset = -51;

        private readonly OneListener<Int32> _onItemClick = new OneListener<Int32>();
        /// <summary>
        /// Rebuilt on each AddLeafs; when two records share an id, the later one wins.
        /// </summary>
        private Dictionary<Int32, ResearchTreeItemView> _leafs = new Dictionary<Int32, ResearchTreeItemView>();
        private Dictionary<ConnectionBackgroundType, GameObject> _connectionTypes = new Dictionary<ConnectionBackgroundType, GameObject>();
        
        

        private GameObject _pool;
        private PrefabPoolFactory _factory;

        /// <summary>
        /// Item views in record order; index i is reused for the i-th record on the next update.
        /// </summary>
        private List<ResearchTreeItemView> _list = new List<ResearchTreeItemView>();
        /// <summary>
        /// Holds only connections instantiated here, not ones reused from the container;
        /// ClearConnections hides just these.
        /// </summary>
        private List<ResearchConnectionView> _listConnection = new List<ResearchConnectionView>();

        /// <summary>
        /// Set by Clear, reset at the end of UpdateData.
        /// </summary>
        private Boolean _cleared;

        private void Awake()
        {
            // The deactivated child object is handed to PrefabPoolFactory for pooling item views.
            _pool = new GameObject("Pool");
            _pool.transform.SetParent(transform, false);
            _pool.SetActive(false);
            _factory = new PrefabPoolFactory(_pool);

            //Register all prefabs by connection type
            RegisterViews();
        }

        /// <summary>
        /// Returns null when the id was not placed by the last layout.
        /// </summary>
        internal ResearchTreeItemView GetItemById(int objectId)
        {
            ResearchTreeItemView view = null;
            _leafs.TryGetValue(objectId, out view);
            return view;
        }

        public void SetData(Dictionary<Int32, LevelData> data, float y)
        {
            StartCoroutine(UpdateData(data, y));
        }

        /// <summary>
        /// Null data exits before anything is cleared or the preloader is shown.
        /// </summary>
        private IEnumerator UpdateData(Dictionary<Int32, LevelData> data, float y)
        {
            if (data == null)
                yield break;

            //Очищаем.
            ClearConnections();
            ShowPreloader(true);
            // Waits one frame so the preloader can render before the rebuild.
            yield return new WaitForEndOfFrame();
            Int32 count = data.Values.Count;

            List<LeafData> leafs = new List<LeafData>();
            List<ResearchTreeRecord> connections = new List<ResearchTreeRecord>();

            // Walks the values from last to first and skips null entries, so record order, and
            // thus which pooled view each leaf reuses, follows reverse enumeration order.
            while (count > 0)
            {
                LevelData levelData = data.Values.ElementAtOrDefault(count - 1);
                if (levelData == null)
                {
                    count--;
                    continue;
                }

                connections.AddRange(levelData.connections);
                leafs.AddRange(levelData.leafs);

                count--;
            }

            // AddLeafs never yields inside its loop, so it finishes during this call;
            // AddConnections only pauses a frame when a prefab is missing.
            StartCoroutine(AddConnections(connections));
            StartCoroutine(AddLeafs(leafs));
            SetPosition(y);

            // After another frame the preloader hides and _cleared resets, so a later Clear or
            // Dispose does the work again.
            yield return new WaitForEndOfFrame();
            ShowPreloader(false);
            _cleared = false;
        }

        /// <summary>
        /// Switches the view to its in-progress state; unknown ids are ignored.
        /// </summary>
        public void AddProgress(int id)
        {
            ResearchTreeItemView view;
            _leafs.TryGetValue(id, out view);
            if (view != null)
            {
                view.ResearchProgressFX = true;
                view.ShowResearchSlider = true;
                view.ShowLevelProgress = false;
                view.ResearchCompleteFX = false;
            }
        }

        /// <summary>
        /// Unlike AddProgress, this leaves ResearchCompleteFX as it is and passes the slider values
        /// to the view.
        /// </summary>
        public void SetResearchProgress(int id, float min, float max, float value, string text)
        {
            ResearchTreeItemView view;
            _leafs.TryGetValue(id, out view);
            if (view != null)
            {
                view.ResearchProgressFX = true;
                view.ShowResearchSlider = true;
                view.ShowLevelProgress = false;

                view.SetResearchProgress(min, max, value, text);
            }
        }

        /// <summary>
        /// Restores the level progress display but leaves ResearchCompleteFX unchanged.
        /// </summary>
        public void RemoveProgress(int id)
        {
            ResearchTreeItemView view;
            _leafs.TryGetValue(id, out view);
            if (view != null)
            {
                view.ResearchProgressFX = false;
                view.ShowResearchSlider = false;
                view.ShowLevelProgress = true;
            }
        }

        /// <summary>
        /// Raises the shown level by one, e.g. 2/5 becomes 3/5; ProgressValue is not compared with
        /// ProgressMax here.
        /// </summary>
        public void LevelUpCard(int id)
        {
            ResearchTreeItemView view;
            _leafs.TryGetValue(id, out view);
            if (view != null)
            {
                view.ProgressValue += 1;
                view.SliderText = view.ProgressValue + "/" + view.ProgressMax;
                view.ResearchCompleteFX = true;
            }
        }

        /// <summary>
        /// The same local y that SetPosition writes; 0 when no RectTransform is assigned.
        /// </summary>
        public float LastYPosition
        {
            get
            {
                if (_rectTransform != null)
                    return _rectTransform.localPosition.y;
                return 0;
            }
        }

        /// <summary>
        /// Clear is skipped if already cleared, but the pool is always collected; _factory exists
        /// only after Awake.
        /// </summary>
        public void Dispose()
        {
            Clear();
            _factory.Collect();
        }

        //View interface.
        public GameObject Container { get { return _treeContainer; } }

        /// <summary>
        /// Reads false and ignores writes when no container is set.
        /// </summary>
        public Boolean Active
        {
            get
            {
                if (_treeContainer != null)
                    return _treeContainer.activeInHierarchy;
                return false;
            }
            set
            {
                if (_treeContainer != null)
                    _treeContainer.SetActive(value);
            }
        }

        /// <summary>
        /// Clearing first lets this run again without Dictionary.Add throwing on duplicate keys.
        /// Unassigned prefabs are still registered as null, which AddConnections logs and skips.
        /// </summary>
        private void RegisterViews()
        {
            _connectionTypes.Clear();
            Register(ConnectionBackgroundType.Top, topConnection);
            Register(ConnectionBackgroundType.OneTwo, oneTwoConnection);
            Register(ConnectionBackgroundType.OneTree, oneTreeConnection);
            Register(ConnectionBackgroundType.TwoOne, twoOneConnection);
            Register(ConnectionBackgroundType.TwoTwo, twoTwoConnection);
            Register(ConnectionBackgroundType.TwoTree, twoTreeConnection);
            Register(ConnectionBackgroundType.TreeOne, treeOneConnection);
            Register(ConnectionBackgroundType.TreeTwo, treeTwoConnection);
            Register(ConnectionBackgroundType.TreeTree, treeTreeConnection);
            Register(ConnectionBackgroundType.Side, sideConnection);
            Register(ConnectionBackgroundType.TwoTwoLitte, twoTwoLittleConnection);
            Register(ConnectionBackgroundType.Huge, hugeConnection);
        }

        private void Register(ConnectionBackgroundType type, GameObject prefab)
        {
            _connectionTypes.Add(type, prefab);
        }

        private GameObject GetConnection(ConnectionBackgroundType type)
        {
            GameObject view;
            _connectionTypes.TryGetValue(type, out view);
            return view;
        }

        /// <summary>
        /// Null data logs and leaves every current view untouched.
        /// </summary>
        private IEnumerator AddLeafs(List<LeafData> data)
        {
            if (data == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                yield break;
            }
            
            _leafs.Clear();
            int index = 0;
            while (index < data.Count)
            {
                LeafData leafData = data[index];
                ResearchTreeItemView leaf;

                //Если такого элемента еще не было - создаем
                if (_list.Count <= index)
                {
                    // New views are made only when the record count exceeds the views kept from
                    // earlier layouts.
                    leaf = _factory.Instantiate<ResearchTreeItemView>(_researchItemPrefab.gameObject);

                    leaf.transform.SetParent(_rectTransform, false);
                    _list.Add(leaf);
                }
                else //Если такой элемент есть - используем его
                {
                    leaf = _list[index];
                    if (leaf != null)
                    {
                        // Unsubscribing before reuse keeps OnItemClick from being attached twice
                        // when it is re-added below.
                        leaf.ITEM_CLICK -= OnItemClick;
                        leaf.Dispose();
                    }
                }

                if (_leafs.ContainsKey(leafData.id))
                    _leafs[leafData.id] = _list[index];
                else
                    _leafs.Add(leafData.id, _list[index]);
                

                //Координаты модели (левая верхняя точка)
                int pointX = (int)leafData.positionInRow * (_item_width + _spacingX);
                // E.g. positionInRow 2, rowIndex 1: x = 2*355 = 710, y = 1*564 = 564.
                int pointY = leafData.rowIndex * (_item_height + _spacingY);

                //Горизонтальная ширина ряда
                int rowWidth = (_item_width + _spacingX) * _maxItemsInRow - _spacingX;

                if (leaf != null)
                {
                    leaf.gameObject.SetActive(true);
                    leaf.SetData(leafData);
                    // Centres the row on the parent's origin: 710 - 1055/2 = 710 - 527 = 183 with
                    // integer division; y is negated so rows go downward.
                    leaf.transform.localPosition = new Vector3(pointX - rowWidth / 2, -(pointY + _topOffset), 0);
                    leaf.ITEM_CLICK += OnItemClick;
                }

                index++;
            }

            //Длина массива моделей.
            int len = index;

            //Очищаем неиспользованные карты
            while (index < _list.Count)
            {
                // Views past the new record count are reset, hidden and returned to the pool, then
                // dropped from _list.
                ResearchTreeItemView leaf = _list[index];
                if (leaf != null)
                {
                    leaf.Dispose();
                    leaf.transform.localPosition = Vector3.zero;
                    leaf.gameObject.SetActive(false);
                    _factory.Release(leaf.gameObject);
                }
                index++;
            }
            _list.RemoveRange(len, _list.Count - len);

            // Container height comes from the first entry in _list, using its row index and its
            // own Width and Height; with rowIndex 0, Height 440 and _topOffset 0 it is 0+440+0+100
            // = 540. An empty list leaves the size unchanged.
            ResearchTreeItemView last = _list.FirstOrDefault();
            if (last != null)
            {
                //Координаты модели (левая верхняя точка)
                float pointY = last.Data.rowIndex * (last.Height + _spacingY);

                //Ширина строки
                float maxRowWidth = (last.Width + _spacingX) * _maxItemsInRow - _spacingX;

                //высота контейнера
                float height = pointY + last.Height + _topOffset + 100; //Добавляем последний отступ для симметрии

                SetContainerSize(maxRowWidth, height);
            }
        }

        private void ShowPreloader(Boolean value)
        {
            if (_preloader != null)
                _preloader.SetActive(value);
        }

        private IEnumerator AddConnections(List<ResearchTreeRecord> data)
        {
            // Includes inactive children, so connections hidden by a previous pass can be reused.
            var children = _treeContainer.GetComponentsInChildren<ResearchConnectionView>(true);

            int index = 0;
            while (index < data.Count)
            {
                var itemData = data[index];
                // Takes the first unused child of matching type; Used is set below, so one child
                // can't serve two records in a pass.
                var child = children.FirstOrDefault(x => !x.Used && (Int32) x.ConnectionType == itemData.id);
                if (child == null)
                {
                    // The record id is read as a ConnectionBackgroundType.
                    GameObject connectionPrefab = GetConnection((ConnectionBackgroundType) itemData.id);
                    if (connectionPrefab == null)
                    {
                        MVC.Log.Exception(new NullReferenceException());
                        // A missing prefab is logged and its record skipped after a frame.
                        yield return null;
                        index++;
                        continue;
                    }
                    // New instances live under the container and are tracked in _listConnection.
                    var instance = Instantiate(connectionPrefab);
                    if (instance != null)
                    {
                        child = instance.GetComponent<ResearchConnectionView>();
                        if (child != null)
                        {
                            child.ConnectionType = (ConnectionBackgroundType)itemData.id;
                            child.transform.SetParent(_treeContainer.transform, false);
                            _listConnection.Add(child);
                        }
                        else
                        {
                            // A prefab without ResearchConnectionView is logged and its record
                            // skipped without waiting.
                            MVC.Log.Exception(new NullReferenceException());
                            index++;
                            continue;
                        }
                    }
                }
                else
                    child.Dispose();

                Point point = ConnectionPoint(itemData);
                if (child != null)
                {
                    child.gameObject.SetActive(true);
                    child.Used = true;
                    child.transform.localPosition = new Vector3(point.x, -(point.y + _topOffset), 0);
                }
                index++;
            }

            // Only children found at the start can be left over; those not matched this pass are
            // reset and hidden.
            List<ResearchConnectionView> children2 = children
                        .Where(x => !x.Used)
                        .ToList();

            foreach (ResearchConnectionView child in children2)
            {
                child.Dispose();

                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);
            }

            yield return _listConnection;
        }

        /// <summary>
        /// Resets the container to full row width and zero height, e.g. 1055 by 0 with the
        /// defaults.
        /// </summary>
        private void Clear()
        {
            if (_cleared)
                return;
            ClearLeafs();
            ClearConnections();

            _leafs.Clear();
            _list.Clear();
            SetContainerSize((_item_width + _spacingX) * _maxItemsInRow - _spacingX, 0);
            _cleared = true;
        }

        /// <summary>
        /// Returns every listed view to the pool; Clear empties _list afterwards.
        /// </summary>
        private void ClearLeafs()
        {
            if (_cleared)
                return;
            foreach (ResearchTreeItemView view in _list)
            {
                view.Dispose();
                _factory.Release(view.gameObject);
            }
        }

        private void ClearConnections()
        {
            if (_cleared)
                return;
            foreach (ResearchConnectionView child in _listConnection)
            {
                child.Dispose();

                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);
            }
        }

        private void OnItemClick(Int32 id)
        {
            _onItemClick.Invoke(id);
        }

        /// <summary>
        /// Resizes while keeping the pivot in place by splitting the size change between the two
        /// offsets by pivot. E.g. pivot (0.5, 1) and 100 more height: offsetMin.y drops by 100 and
        /// offsetMax.y stays, so it grows downward; extra width splits half to each side.
        /// </summary>
        private void SetContainerSize(float width, float height)
        {
            RectTransform rect = _treeContainer.GetComponent<RectTransform>();
            Vector2 oldSize = rect.rect.size;
            Vector2 newSize = new Vector2(width, height);
            Vector2 sizeDif = newSize - oldSize;
            rect.offsetMin -= new Vector2(sizeDif.x * rect.pivot.x, sizeDif.y * rect.pivot.y);
            rect.offsetMax += new Vector2(sizeDif.x * (1f - rect.pivot.x), sizeDif.y * (1f - rect.pivot.y));
        }

        /// <summary>
        /// Only y changes; x and z are kept.
        /// </summary>
        private void SetPosition(float y)
        {
            if (_rectTransform != null)
            {
                Vector3 point = new Vector3(_rectTransform.localPosition.x, y, _rectTransform.localPosition.z);
                _rectTransform.localPosition = point;
            }
        }

        /// <summary>
        /// Unlike leaves, x is not shifted by half the row width.
        /// </summary>
        private Point ConnectionPoint(ResearchTreeRecord data)
        {
            //Координаты модели (левая верхняя точка)
            Point point;

            point = new Point();

            if (data.id == (int)ConnectionBackgroundType.Side)
            {
                // E.g. position 1, level 0: x = 355-10-163 = 182, y = 186.
                point.x = data.position * (_item_width + _spacingX) - _spacingX - _sideItemXOffset;
                point.y = data.level * (_item_height + _spacingY) + _sideItemYOffset;
            }
            else if (data.id == (int)ConnectionBackgroundType.Top || data.id == (int)ConnectionBackgroundType.TwoTwoLitte)
            {
                // E.g. position 1, level 0: x = 355-10-172-172 = 1 with 345/2 = 172, y = -51.
                point.x = data.position * (_item_width + _spacingX) - _spacingX - _item_width / 2 - _topItemXOffset;
                point.y = data.level * (_item_height + _spacingY) + _topItemYOffset;
            }
            else
            {
                // E.g. level 1: y = 564-124+66 = 506, so these sit just above the row of their
                // level.
                point.x = data.position * (_item_width + _spacingX);
                point.y = data.level * (_item_height + _spacingY) - _spacingY + _itemOffset;
            }
            return point;
        }
    }
}
