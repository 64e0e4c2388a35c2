/*
 * Shows the Gerb and one row per chat item, reusing row objects. Extra children move into a pool,
 * and missing rows are taken from the pool first or else instantiated from the prefab.
 */
namespace Pirates.UI
{
	using UnityEngine;
	using Windows;

	public class BaseHudChatView : MonoBehaviour
	{
		[SerializeField]
		private GerbView _gerbView;
		[SerializeField]
		private Transform _scrollTransform;
		[SerializeField]
		private Transform _poolTransform;
		[SerializeField]
		private GameObject _prefabObject;

		public void SetContent(BaseHudChatEntity entity)
		{
			if (_gerbView)
			{
				_gerbView.SetContent(entity.Gerb);
			}

			// Walks backward so that moving children out does not shift the indices still to
			// visit. Passing false to SetParent keeps each row's local layout values.
			for (var i = _scrollTransform.childCount - 1; i >= entity.Items.Count; i--)
			{
				_scrollTransform.GetChild(i).SetParent(_poolTransform, false);
			}
			
			for (var i = 0; i < entity.Items.Count; i++)
			{
				if (i >= _scrollTransform.childCount)
				{
					if (_poolTransform.childCount > 0)
					{
						_poolTransform.GetChild(0).SetParent(_scrollTransform, false);
					}
					else
					{
						var gameObject = Instantiate(_prefabObject);
						gameObject.transform.SetParent(_scrollTransform, false);
					}
				}

				// A child without BaseHudChatItemView is skipped but still uses up its index.
				var view = _scrollTransform.GetChild(i).GetComponent<BaseHudChatItemView>();
				if (view == null)
				{
					continue;
				}

				view.SetContent(entity.Items[i]);
			}
		}
		
	}
}
