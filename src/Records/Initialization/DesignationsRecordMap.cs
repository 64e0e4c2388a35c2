/*
 * Stores designation records, each with a type, a key and a string value, and answers queries in
 * two ways. Parse keeps the array for linear searches by key or type. It also groups the values
 * into a dictionary from type to a key-to-value map, which GetValue reads. The typed getters
 * convert the stored string and fall back to the caller's default when nothing is loaded or the
 * key is absent. Dispose drops only the array, so GetValue still answers from the nested
 * dictionary afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Records.Initialization 
{
    public class DesignationsRecordMap : IDisposable
    {
        private DesignationsRecord[] _collections;
        private readonly Dictionary<string, Dictionary<string, string>> _dictionary = new Dictionary<string, Dictionary<string, string>>();

        public DesignationsRecordMap()
        {

        }
        public void Parse(DesignationsRecord[] data)
        {
            _dictionary.Clear();
            // On null input the dictionary is emptied but the earlier array stays, so key and type
            // searches still see the old records.
            if (data == null) return;
            _collections = data;

            foreach (var item in _collections)
            {
                Dictionary<string, string> designationByType;
                if (!_dictionary.TryGetValue(item.type, out designationByType))
                {
                    designationByType = new Dictionary<string, string>();
                    _dictionary.Add(item.type, designationByType);
                }
                // Add throws when a key repeats within one type. The same key may appear under
                // different types.
                designationByType.Add(item.key, item.value);
            }
        }
        /// <summary>
        /// Получить данные по id
        /// </summary>
        public DesignationsRecord GetDesignationById(string key)
        {
            if (_collections == null || _collections.Length == 0)
            {
                return null;
            }
            // Returns the first record with this key across all types, so a key shared by several
            // types resolves to the earliest one in the array.
            return _collections.FirstOrDefault(designation => designation.key == key);
        }
        /// <summary>
        /// Получить Значения по id типа int
        /// </summary>
        public int GetDesignationValueById(string key, int defaultValue)
        {
            if (_collections == null || _collections.Length == 0)
            {
                return defaultValue;
            }
            var record = _collections.FirstOrDefault(designation => designation.key == key);
            if (record == null) return defaultValue;

            int value;
            // A value that is not an integer string returns defaultValue: "12" gives 12, while
            // "abc" gives the default.
            return int.TryParse(record.value, out value)? value : defaultValue;
        }
        /// <summary>
        /// Получить Значения по id
        /// </summary>
        public T GetDesignationValueById<T>(string key, T defaultValue)
        {
            if (_collections == null || _collections.Length == 0)
            {
                return defaultValue;
            }
            var record = _collections.FirstOrDefault(designation => designation.key == key);
            if (record == null) return defaultValue;
            
            // Unlike the int overload, a failed conversion here throws instead of returning
            // defaultValue.
            return (T) Convert.ChangeType(record.value, typeof (T));
        }
        /// <summary>
        /// Получить данные по типу
        /// </summary>
        public IEnumerable<DesignationsRecord> GetDesignationsByType(string type)
        {            
			if (_collections == null || _collections.Length == 0)
            {
                return null;
            }

            // Returns null, not an empty sequence, when nothing is loaded. Otherwise the filter
            // runs lazily each time the result is enumerated.
            return _collections.Where(designation => designation.type == type);
        }
        /// <summary>
        /// Получить значение по типу и ключу
        /// </summary>
        public string GetValue(string type, string key)
        {
            // When the type has no inner map, the result is null without any key lookup.
            var dictionary = _dictionary.GetValue(type);
            return dictionary != null ? dictionary.GetValue(key) : null;
        }
        public void Dispose()
        {
            _collections = null;
        }
    }
}
