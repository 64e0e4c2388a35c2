/*
 * Implements IPlayerPrefs on Unity PlayerPrefs, with an in-memory cache of every value read or
 * written. An int, bool (stored as 0 or 1), string or float uses the native PlayerPrefs calls. Any
 * other type is serialized with ZBSON and stored as a Base64 string. The async variants move
 * serialization and deserialization of those other types into scheduler tasks. The cache is
 * updated at once, so Get and Has see an async-set value before it reaches PlayerPrefs.
 */
using Tasks;
using Common.Utilities;
using Injection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Utilities
{
  public class PlayerPrefsOverride : IPlayerPrefs
  {
    [Inject]
    private ITaskScheduler _scheduler;
    /// <summary>
    /// Holds the typed objects themselves. Get casts them to T, so reading a key as a different
    /// type than it was cached with throws. Mutating an object after Set also changes what Get
    /// returns.
    /// </summary>
    private readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

    public T Get<T>(string key, [Optional] T defaultValue)
    {
      object obj;
      if (this._cache.TryGetValue(key, out obj))
        return (T) obj;
      // A missing key yields defaultValue, which is not cached.
      if (!PlayerPrefs.HasKey(key))
        return defaultValue;
      Type type = typeof (T);
      if (type == typeof (int))
        obj = PlayerPrefs.GetInt(key);
      else if (type == typeof (string))
        obj = PlayerPrefs.GetString(key);
      else if (type == typeof (bool))
        obj = PlayerPrefs.GetInt(key) != 0;
      else if (type == typeof (float))
        obj = PlayerPrefs.GetFloat(key);
      else
        obj = this.Deserialize<T>(PlayerPrefs.GetString(key));
      // Whatever was read is cached, including default(T) from a failed deserialization.
      this._cache[key] = obj;
      return (T) obj;
    }

    public void Set(string key, object value)
    {
      // A null value deletes the key from both PlayerPrefs and the cache.
      if (value == null)
      {
        if (PlayerPrefs.HasKey(key))
          PlayerPrefs.DeleteKey(key);
        this._cache.Remove(key);
        return;
      }
      // The exact runtime type is compared, so a long or double takes the serialized path.
      Type type = value.GetType();
      if (type == typeof (int))
        PlayerPrefs.SetInt(key, (int) value);
      else if (type == typeof (bool))
        PlayerPrefs.SetInt(key, (bool) value ? 1 : 0);
      else if (type == typeof (string))
        PlayerPrefs.SetString(key, (string) value);
      else if (type == typeof (float))
        PlayerPrefs.SetFloat(key, (float) value);
      else
        PlayerPrefs.SetString(key, Serialize(value));
      this._cache[key] = value;
    }

    public void Clear()
    {
      PlayerPrefs.DeleteAll();
      this._cache.Clear();
    }

    public bool Delete(string key)
    {
      // The return value reflects PlayerPrefs only, not a cached value whose write is still
      // pending.
      bool hadKey = PlayerPrefs.HasKey(key);
      PlayerPrefs.DeleteKey(key);
      this._cache.Remove(key);
      return hadKey;
    }

    public bool Has(string key)
    {
      // The cache is checked first so that a value from SetAsync counts before it is written.
      return this._cache.ContainsKey(key) || PlayerPrefs.HasKey(key);
    }

    private string Serialize(object obj)
    {
      return this.Convert(ZBSON.Write(obj));
    }

    private T Deserialize<T>(string data)
    {
      try
      {
        return ZBSON.Read<T>(this.Convert(data));
      }
      catch (Exception ex)
      {
        // Corrupt or mismatched data is logged, and default(T) is returned instead of throwing.
        Common.Utilities.Logger.LogException(ex);
      }
      return default (T);
    }

    private string Convert(byte[] bytes)
    {
      return System.Convert.ToBase64String(bytes);
    }

    private byte[] Convert(string bytes)
    {
      return System.Convert.FromBase64String(bytes);
    }

    /// <summary>
    /// Cached keys, missing keys and native types complete synchronously. The Result setter fires
    /// Completed before the object is returned, so handlers attached afterwards are not called and
    /// the caller sees IsCompleted already true.
    /// </summary>
    public IPrefsGetAsyncResult<T> GetAsync<T>(string key, T defaultValue)
    {
      object obj;
      if (this._cache.TryGetValue(key, out obj))
        return new PlayerPrefsOverride.AsyncResult<T>() { Result = (T) obj };
      if (!PlayerPrefs.HasKey(key))
        return new PlayerPrefsOverride.AsyncResult<T>() { Result = defaultValue };
      Type type = typeof (T);
      if (type == typeof (int))
        return new PlayerPrefsOverride.AsyncResult<T>()
        {
          Result = (T) (object) PlayerPrefs.GetInt(key)
        };
      if (type == typeof (string))
        return new PlayerPrefsOverride.AsyncResult<T>()
        {
          Result = (T) (object) PlayerPrefs.GetString(key)
        };
      if (type == typeof (bool))
        return new PlayerPrefsOverride.AsyncResult<T>()
        {
          Result = (T) (object) (PlayerPrefs.GetInt(key) != 0)
        };
      if (type == typeof (float))
        return new PlayerPrefsOverride.AsyncResult<T>()
        {
          Result = (T) (object) PlayerPrefs.GetFloat(key)
        };
      // Other types are read by a scheduled task, and unlike Get, that result is not added to the
      // cache.
      PlayerPrefsOverride.AsyncResult<T> async = new PlayerPrefsOverride.AsyncResult<T>();
      this._scheduler.Execute(this.ReadAsync<T>(async, key), TaskThreadExecute.Main);
      return async;
    }

    public void SetAsync(string key, object value)
    {
      if (value == null)
      {
        if (PlayerPrefs.HasKey(key))
          PlayerPrefs.DeleteKey(key);
        this._cache.Remove(key);
        return;
      }
      Type type = value.GetType();
      if (type == typeof (int))
        PlayerPrefs.SetInt(key, (int) value);
      else if (type == typeof (bool))
        PlayerPrefs.SetInt(key, (bool) value ? 1 : 0);
      else if (type == typeof (string))
        PlayerPrefs.SetString(key, (string) value);
      else if (type == typeof (float))
        PlayerPrefs.SetFloat(key, (float) value);
      else
        this._scheduler.Execute(this.SaveAsync(key, value), TaskThreadExecute.Background);
      // Setting the cache now keeps Get, GetAsync and Has consistent while the write is pending.
      this._cache[key] = value;
    }

    /// <summary>
    /// Serializes first, then yields TaskMainThread before writing. The write happens only if the
    /// cache still holds this same reference, so a newer value wins. For example, SetAsync(k, a)
    /// followed by Set(k, b) before the write leaves b in the cache, and a is never stored.
    /// </summary>
    private IEnumerator SaveAsync(string key, object value)
    {
      string serialized = this.Serialize(value);
      yield return new TaskMainThread();
      object current;
      if (this._cache.TryGetValue(key, out current) && object.ReferenceEquals(current, value))
        PlayerPrefs.SetString(key, serialized);
    }

    /// <summary>
    /// Reads the raw string first, yields TaskBackgroundThread to deserialize, then yields
    /// TaskMainThread before setting Result, which raises Completed.
    /// </summary>
    private IEnumerator ReadAsync<T>(PlayerPrefsOverride.AsyncResult<T> async, string key)
    {
      string prefs = PlayerPrefs.GetString(key);
      yield return new TaskBackgroundThread();
      var result = this.Deserialize<T>(prefs);
      yield return new TaskMainThread();
      async.Result = result;
    }

    private class AsyncResult<T> : IPrefsGetAsyncResult<T>
    {
      private T _result;

      public event System.Action<T> Completed;

      public T Result
      {
        get
        {
          return this._result;
        }
        set
        {
          // IsCompleted is set before Completed fires, so handlers that check it see true.
          this._result = value;
          this.IsCompleted = true;
          ActionExtentions.SafeInvoke<T>(this.Completed, value);
        }
      }

      public bool IsCompleted { get; private set; }
    }
  }
}
