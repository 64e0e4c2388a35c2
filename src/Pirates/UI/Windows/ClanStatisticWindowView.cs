/*
 * Renders statistics rows by reusing a growing pool of row objects, each instantiated from a
 * prefab under the scroll container.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Clan statistics window
	/// </summary>
	public class ClanStatisticWindowView : global::Pirates.UI.Views.BaseWindowView
	{
		[SerializeField]
		private Transform _scrollTransform;
		
		[SerializeField]
		private GameObject _prefabObject;
		
		private List<ClanStatisticItemView> _list = new List<ClanStatisticItemView>();
		
		public void SetContent(ClanStatisticEntity entity)
		{
			// Hides pooled rows beyond the new count. With five rows pooled and two items, rows 4,
			// 3 and 2 are deactivated.
			for (int i = _list.Count - 1; i >= entity.Items.Count; i--)
			{
				_list[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < entity.Items.Count; i++)
			{
				if (_list.Count <= i)
				{
					GameObject newObject = GameObject.Instantiate(_prefabObject);
					// Passing false keeps the prefab's local layout under the container instead of
					// its world position.
					newObject.transform.SetParent(_scrollTransform, false);
					_list.Add(newObject.GetComponent<ClanStatisticItemView>());
				}
				_list[i].gameObject.SetActive(true);
				_list[i].SetContent(entity.Items[i]);
				
			}
		}
	}
}
