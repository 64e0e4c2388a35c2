/*
 * Shows a chest row and below it a reused list of content rows. Rows are created from a prefab
 * only when the list grows, and the ones left over are hidden, not destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;
using System.Collections.Generic;

namespace Pirates.UI.Views
{
	public class ChestDetailesView : ItemDetailView
	{
		[SerializeField]
		private Text _descriptionText;

		[SerializeField]
		private Transform	_listTransform;
		
		[SerializeField]
		private GameObject _prefabItem;
		
		private List<ItemDetailView> _list = new List<ItemDetailView>();

		public override void SetContent(ItemDetailEntity entityItem)
		{
			base.SetContent(entityItem);

            // Plain item entities stop here after the base fields are set.
            ChestDetailesEntity e = entityItem as ChestDetailesEntity;
            if (e == null)
            {
                return;
            }

			if (_descriptionText)
			{
				_descriptionText.text = e.Description;
			}

			// Rows beyond the new item count are deactivated so that they can be reused later.
			for (int i = e.Items.Count; i < _list.Count; ++i)
			{
				_list[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < e.Items.Count; ++i)
			{
                if (i >= _list.Count)
				{
					GameObject instance = Instantiate(_prefabItem);
					// Passing false keeps the prefab's local layout instead of its world position.
					instance.transform.SetParent(_listTransform, false);
					_list.Add(instance.GetComponent<ItemDetailView>());
				}

				_list[i].gameObject.SetActive(true);
				_list[i].SetContent(e.Items[i]);
			}
		}
	}
}
