/*
 * Wraps a key-value preferences store that is chosen by platform on first use. Windows and macOS
 * standalone players get PlayerPrefsUnsaved, and other platforms get PlayerPrefsOverride. The
 * public methods forward to that store.
 */
using Injection;
using UnityEngine;
using Utilities;

namespace Pirates.Managers
{
    public class StorageDataManager
    {
        [Inject] private IInject _inject;

        private IPlayerPrefs _data;

        /// <summary>
        /// Storage needs _inject when it first builds the store, so the other methods should only
        /// be called once this is true.
        /// </summary>
        public bool Initialized { get { return _inject != null; } }

        private IPlayerPrefs Storage
        {
            get
            {
                // The store is created and injected on first access, then reused for every later
                // call.
                if (_data == null)
                {
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
                        _data = new PlayerPrefsUnsaved();
                    else
                        _data = new PlayerPrefsOverride();

                    _inject.Inject(_data);
                }

                return _data;
            }
        }

        public T Get<T>(string key, T defaultValue = default(T))
        {
            return Storage.Get(key, defaultValue);
        }

        public IPrefsGetAsyncResult<T> GetAsync<T>(string key, T defaultValue = default(T))
        {
            return Storage.GetAsync(key, defaultValue);
        }

        public void Set(string key, object value)
        {
            Storage.Set(key, value);
        }

        public void SetAsync(string key, object value)
        {
            Storage.Set(key, value);
        }

        public void Clear()
        {
            Storage.Clear();
        }

        public bool Delete(string key)
        {
            return Storage.Delete(key);
        }

        public bool Has(string key)
        {
            return Storage.Has(key);
        }
    }
}
