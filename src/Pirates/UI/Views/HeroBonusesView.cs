/*
 * Builds the hero bonuses panel. SetData sorts buff entities by ascending BuffID and passes each
 * to a pooled HeroSpecificationGroup, which is created from a prefab under the category wrapper on
 * first use. Item-info clicks from the groups are re-raised through OnClickSpecificationInfo, and
 * group toggle clicks are recorded per group name. Dispose unsubscribes every group and returns it
 * to the pool.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using UnityEngine;
using Utilities.ExtensionsMethods;
using MVC;

namespace Pirates.UI.Views
{
	public class HeroBonusesView : HeroBaseView, IDisposable
	{
		[SerializeField]
		private HeroSpecificationGroup[] _specificationGroups;
		[SerializeField]
		private int _defaultIndex;

		[SerializeField]
		private HeroSpecificationGroup _heroSpecificationGroupPrefab;
		[SerializeField]
		private Transform _categoryWrapper;

		private int _openedIndex;
		private readonly OneListener<HeroWindowBuffEntity> _onClickSpecificationInfo = new OneListener<HeroWindowBuffEntity>();

		public event Action<HeroWindowBuffEntity> OnClickSpecificationInfo
		{
			add { _onClickSpecificationInfo.Add(value); }
			remove { _onClickSpecificationInfo.Remove(value); }
		}

		public int OpenedIndex
		{
			get { return _openedIndex; }
			set { _openedIndex = value; }
		}

		public int DefaultIndex
		{
			get { return _defaultIndex; }
		}
		/// <summary>
		/// Group instances by category name; Dispose empties it after each group is returned to the
		/// pool.
		/// </summary>
		private Dictionary<string, HeroSpecificationGroup> _categoryToWrapper = new Dictionary<string, HeroSpecificationGroup>();
		/// <summary>
		/// The latest open state reported by each group's toggle, keyed by group name.
		/// </summary>
		private Dictionary<string, bool> _categoryViewCondition = new Dictionary<string, bool>();
		private string _crutchCategoryName = string.Empty;

		public void SetData(List<HeroWindowBuffEntity> data)
		{
			if (data.IsNullOrEmpty())
			{
				return;
			}
			CreateContent(data);
		}

		public void Dispose()
		{
			foreach (var temp in _categoryToWrapper.Values)
			{
				if (temp == null)
				{
					continue;
				}
				temp.Dispose();
				temp.OnClickGroup -= OnClickGroup;
				temp.OnClickItemInfo -= OnClickItemInfo;
				PoolExtentions.PutInPool(temp);
			}
			_categoryToWrapper.Clear();
		}

		private void CreateContent(List<HeroWindowBuffEntity> data)
		{
			if (data.IsNullOrEmpty())
			{
				return;
			}
			// Sorts the caller's list in place.
			data.Sort(Compare);
			List<HeroSpecificationGroup> _containers = new List<HeroSpecificationGroup>();
			foreach (HeroWindowBuffEntity temp in data)
			{
				if (temp == null)
				{
					continue;
				}
				// Every entity is looked up under the same _crutchCategoryName key, so all of them
				// are passed to one shared group.
				HeroSpecificationGroup category = GetCategory(_crutchCategoryName);
				if (category == null)
				{
					continue;
				}
				category.SetData(temp);
				_containers.Add(category);
			}
		}

		private int Compare(HeroWindowBuffEntity x, HeroWindowBuffEntity y)
		{
			// Null entries and equal IDs compare as equal; otherwise the lower BuffID comes first,
			// so IDs 5 and 2 are ordered 2, 5.
			if (x == null || y == null || x.BuffID == y.BuffID)
			{
				return 0;
			}
			return x.BuffID > y.BuffID ? 1 : -1;
		}

		private HeroSpecificationGroup GetCategory(string category)
		{
			if (!_categoryToWrapper.ContainsKey(category))
			{
				_categoryToWrapper.Add(category, GetCategoryWrapper(category));
			}

			return _categoryToWrapper[category];
		}

		private HeroSpecificationGroup GetCategoryWrapper(string category)
		{
			// Returns null when there is no prefab; GetCategory stores whatever comes back, null
			// included, so later lookups for that name also get null.
			if (!_heroSpecificationGroupPrefab)
			{
				return null;
			}
			HeroSpecificationGroup result = _heroSpecificationGroupPrefab.GetInstance();
			if (result == null)
			{
				Log.Exception(new NullReferenceException());
				return null;
			}

			result.gameObject.SetActive(true);
			result.gameObject.SetParent(_categoryWrapper.gameObject);
			result.transform.localScale = Vector3.one;
			result.Name = category;
			result.OnClickGroup += OnClickGroup;
			result.OnClickItemInfo += OnClickItemInfo;
			return result;
		}

		private void OnClickItemInfo(HeroWindowBuffEntity data)
		{
			_onClickSpecificationInfo.Invoke(data);
		}

		private void SetOpenedToggle()
		{
			// Turns on the toggle of the group at _openedIndex and skips null groups or buttons;
			// all other toggles are left as they are.
			for (int i = 0; i < _specificationGroups.Length; i++)
			{
				HeroSpecificationGroup temp = _specificationGroups[i];
				if (temp == null || temp.Button == null)
				{
					continue;
				}
				if (i == _openedIndex)
				{
					temp.Button.isOn = true;
				}
			}
		}

		private void OnClickGroup(string name, bool value)
		{
			// Adds the name on its first click and overwrites the stored state on later clicks.
			if (!_categoryViewCondition.ContainsKey(name))
			{
				_categoryViewCondition.Add(name, value);
			}

			_categoryViewCondition[name] = value;
		}
	}
}
