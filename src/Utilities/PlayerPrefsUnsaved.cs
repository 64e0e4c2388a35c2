/*
 * Stores preferences only in memory, as Base64 BinaryJSON strings in a dictionary; nothing is
 * written to disk. Each Get deserializes afresh, so callers receive a new object every time, and
 * Set captures the value as it is at the time of the call. The async methods simply run the
 * synchronous ones.
 */
using BinaryJSON;
using Tasks;
using Common.Utilities;
using Injection;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Utilities
{
  public class PlayerPrefsUnsaved : IPlayerPrefs
  {
    [Inject]
    private ITaskScheduler _scheduler;
    private readonly Dictionary<string, string> _dictionary = new Dictionary<string, string>();

    public T Get<T>(string key, [Optional] T defaultValue)
    {
      if (this._dictionary.ContainsKey(key))
      {
        // A deserialization failure yields default(T), not defaultValue.
        return this.Deserialize<T>(this._dictionary[key]);
      }
      return defaultValue;
    }

    public void Set(string key, object value)
    {
      if (value == null)
      {
        // Passing null removes the key, matching the persistent implementation.
        this.Delete(key);
      }
      else
      {
        string serialized = this.Serialize(value);
        this._dictionary[key] = serialized;
      }
    }

    public bool Has(string key)
    {
      return this._dictionary.ContainsKey(key);
    }

    public void Clear()
    {
      this._dictionary.Clear();
    }

    public bool Delete(string key)
    {
      // A missing key returns false without touching the dictionary.
      if (this._dictionary.ContainsKey(key))
        return this._dictionary.Remove(key);
      return false;
    }

    private string Serialize(object obj)
    {
      return this.Convert(BinaryJSON.BinaryJSON.Write(obj));
    }

    private T Deserialize<T>(string data)
    {
      try
      {
        return BinaryJSON.BinaryJSON.Read<T>(this.Convert(data));
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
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

    public IPrefsGetAsyncResult<T> GetAsync<T>(string key, T defaultValue)
    {
      T value = this.Get<T>(key, defaultValue);
      // The result is set immediately, IsCompleted is always true, and Completed is never raised
      // here.
      return new PlayerPrefsUnsaved.AsyncResult<T>()
      {
        Result = value
      };
    }

    public void SetAsync(string key, object value)
    {
      this.Set(key, value);
    }

    private class AsyncResult<T> : IPrefsGetAsyncResult<T>
    {
      public event System.Action<T> Completed;

      public T Result { get; set; }

      public bool IsCompleted
      {
        get
        {
          return true;
        }
      }
    }
  }
}
