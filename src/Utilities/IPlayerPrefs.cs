/*
 * Key-value preference store with typed reads, writes, key checks, deletion and asynchronous
 * variants.
 */
using System;

namespace Utilities
{
	public interface IPlayerPrefs
	{
		/// <summary>
		/// defaultValue falls back to default(T) when omitted: 0 for int, false for bool, null for
		/// string.
		/// </summary>
		T Get<T>(string key, T defaultValue = default(T));
		void Set(string key, object value);
		bool Has(string key);
		void Clear();
		bool Delete(string key);

		IPrefsGetAsyncResult<T> GetAsync<T>(String key, T defaultValue);
		void SetAsync(String key, object value);
	}
}
