using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// A vertical list whose rows come from an IStore: ReloadData asks the store for each row and
    /// stacks the row items by their heights. Row items are taken from, and go back to, a pool of
    /// instances of the row prefabs.
    /// </summary>
    public class DynamicList : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private GameObject[] _prefabs;

        private IStore _storage;
        private int _shownCount;
        private readonly List<Component> _pool = new List<Component>();
        private readonly List<IDynamicScrollItem> _items = new List<IDynamicScrollItem>();

        public IStore Storage
        {
            set { _storage = value; }
        }

        private Transform Content
        {
            get { return _content != null ? _content : transform; }
        }

        /// <summary>
        /// A free pooled row item of type T, else a new instance of the prefab that has a T, else
        /// a new object with a T.
        /// </summary>
        public T GetPoolObject<T>() where T : Component
        {
            T item = null;
            for (int i = 0; i < _pool.Count; i++)
            {
                item = _pool[i] as T;
                if (item != null)
                {
                    _pool.RemoveAt(i);
                    break;
                }
            }
            if (item == null)
            {
                GameObject prefab = FindPrefab<T>();
                GameObject instance = prefab != null ? Instantiate(prefab) : new GameObject(typeof(T).Name, typeof(RectTransform));
                instance.transform.SetParent(Content, false);
                item = instance.GetComponent<T>();
                if (item == null)
                {
                    item = instance.AddComponent<T>();
                }
            }
            item.gameObject.SetActive(true);
            return item;
        }

        // The list shows its store's rows once it starts, whatever the store was given before.
        private void Start()
        {
            ReloadData();
        }

        // As a scrolled list asks its store for the rows in view each frame: a store whose row count has changed since
        // (data it was handed after the list started) is shown anew.
        private void Update()
        {
            if (_storage != null && _storage.ChildCount() != _shownCount)
            {
                ReloadData();
            }
        }

        public void ReloadData()
        {
            ClearAll();
            if (_storage == null)
            {
                return;
            }
            int count = _shownCount = _storage.ChildCount();
            for (int row = 0; row < count; row++)
            {
                IDynamicScrollItem item = _storage.GetItem(row);
                if (item != null)
                {
                    item.RectTransform.SetParent(Content, false);
                    _items.Add(item);
                }
            }
            Layout();
        }

        /// <summary>
        /// Puts every shown row item back into the pool.
        /// </summary>
        public void ClearAll()
        {
            foreach (IDynamicScrollItem item in _items)
            {
                var component = item as Component;
                if (component != null)
                {
                    component.gameObject.SetActive(false);
                    _pool.Add(component);
                }
            }
            _items.Clear();
        }

        /// <summary>
        /// Lets the store refresh the shown item of one row in place; the rows are stacked again
        /// when the item's height may have changed.
        /// </summary>
        public void UpdateItemContent(int row, bool updateLayout)
        {
            if (_storage == null)
            {
                return;
            }
            foreach (IDynamicScrollItem item in _items)
            {
                if (item.Row == row)
                {
                    _storage.UpdateItem(row, item);
                }
            }
            if (updateLayout)
            {
                Layout();
            }
        }

        private void Layout()
        {
            float y = 0f;
            foreach (IDynamicScrollItem item in _items)
            {
                item.RectTransform.anchoredPosition = new Vector2(0f, -y);
                y += item.Height;
            }
            var content = Content as RectTransform;
            if (content != null)
            {
                content.sizeDelta = new Vector2(content.sizeDelta.x, y);
            }
        }

        private GameObject FindPrefab<T>() where T : Component
        {
            if (_prefabs != null)
            {
                foreach (GameObject prefab in _prefabs)
                {
                    if (prefab != null && prefab.GetComponent<T>() != null)
                    {
                        return prefab;
                    }
                }
            }
            // The row prefabs are set in the scene; without them the row is the blank asset of its type.
            T asset = Resources.Load<T>(typeof(T).Name);
            return asset != null ? asset.gameObject : null;
        }
    }
}
