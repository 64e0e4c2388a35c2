/*
 * Creates level tiles inside a horizontal layout, and finds a tile by the ObjectId that the item
 * mediator assigns when the unit is valid.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class CreateUnitsGroupItemView : MonoBehaviour
	{
		[SerializeField] private GameObject _unitLevelItem;
		[SerializeField] private HorizontalLayoutGroup _container; 

		public CreateUnitsItemView AddUnitItem()
		{
			CreateUnitsItemView tmp = Instantiate(_unitLevelItem).GetComponent<CreateUnitsItemView>();
			tmp.transform.SetParent(_container.transform, false);
			return tmp;
		}

		internal CreateUnitsItemView GetItemById(int objectId)
		{
			return _container.GetComponentsInChildren<CreateUnitsItemView> ().FirstOrDefault (temp => temp.ObjectId.Equals (objectId));
		}
    }
}
