/*
 * Stores region records, indexes them by key and keeps the array sorted by the number in the last
 * three characters of each name. Name and icon lookups use the key map, while the key-by-name and
 * index lookups scan the sorted array, so returned indexes follow sorted order. Every lookup
 * returns null or 0 until Parse has received data.
 */
using System.Collections.Generic;
namespace Records.Initialization
{
	using System;
	using UnityEngine;
	using Utilities;
	
	public class RegionRecord
	{
		public string key;
		public string name;
		public string icon;
	}

	public class RegionRecordMap
	{
		private RegionRecord[] _collection;
		private PackedDictionary<string, RegionRecord> _map;
		
		public RegionRecordMap ()
		{
		}
		
		public void Parse(RegionRecord[] data)
		{
			if (data != null)
			{
				_collection = data;
				// Each non-null Parse replaces the map; a null input keeps the previous data.
				_map = new PackedDictionary<string, RegionRecord>(data.Length);
				for (int i = 0; i < _collection.Length; i++)
				{
					// The map is filled before sorting, and for duplicate keys the last record
					// wins.
					_map[_collection[i].key] = _collection[i];
				}
				// Every name must be at least three characters long and end in three characters
				// int.Parse accepts; names ending in 010 and 002 put 002 first.
				Array.Sort(_collection, Sort);
			}
		}

		public string GetNameByKey(string key)
		{
			if(_collection == null) return null;
			RegionRecord record;
			if (_map.TryGetValue(key, out record))
			{
				if (record != null)
					return record.name;
			}
			return null;
		}
		
		public string GetIconByKey(string key)
		{
			if(_collection == null) return null;
			RegionRecord record;
		    if (_map.TryGetValue(key, out record))
		    {
			    if (record != null)
				    return record.icon;
		    }
		    return null;
		}
		
		public string GetKeyByName(string name)
		{
			if(_collection == null) return null;
			for (var i=0; i<_collection.Length; i++)
				if (_collection[i].name == name)
					return _collection[i].key;
			return null;
		}
		
		public int GetIndexOfName(string name)
		{
			if(_collection == null) return 0;
			for (var i=0; i<_collection.Length; i++)
				if (_collection[i].name == name)
					return i;
			// A name that is not found also returns 0, the same as a match at the first index.
			return 0;
		}
		
		public int GetIndexOfKey(string key)
		{
			if(_collection == null) return 0;
			for (var i=0; i<_collection.Length; i++)
				if (_collection[i].key == key)
					return i;
			return 0;			
		}

		private int Sort(RegionRecord a, RegionRecord b)
		{
			string substringA = a.name.Substring(a.name.Length - 3);
			string substringB = b.name.Substring(b.name.Length - 3);

			int numA = int.Parse(substringA);
			int numB = int.Parse(substringB);

			if (numA > numB)
			{
				return 1;
			}
			if (numB > numA)
			{
				return -1;
			}

			return 0;
		}
		
		public RegionRecord[] Collection {get {return _collection;}}
	}
}
