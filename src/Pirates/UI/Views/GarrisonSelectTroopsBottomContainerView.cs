/*
 * Creates unit tiles from a prefab and hands each tile the grid container and the pool object.
 * AddUnit returns null when the instantiated prefab has no tile component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class GarrisonSelectTroopsBottomContainerView : MonoBehaviour
	{
		[SerializeField]
		private GameObject _itemPrefab;
		[SerializeField]
		private GridLayoutGroup _container;
		[SerializeField]
		private GameObject _pool;
		
		public void Initialize()
		{
		}
		
		public GarrisonSelectTroopsUnitItemView AddUnit()
		{
			GarrisonSelectTroopsUnitItemView unitItem = 
				Instantiate(_itemPrefab).GetComponent<GarrisonSelectTroopsUnitItemView>();
			
			if(unitItem != null)
			{
				unitItem.SetContainer(_container);
				unitItem.SetPool(_pool);
				return unitItem;
			}
			
			return null;
		}
	}
}
