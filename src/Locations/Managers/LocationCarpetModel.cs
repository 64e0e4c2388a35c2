/*
 * Hands out and takes back pooled carpet objects under an inactive "CarpetPool" holder made in
 * Awake, and exposes the materials used while a building is dragged.
 */
using Utilities;
using UnityEngine;

namespace Locations.Managers
{
	public class LocationCarpetModel : MonoBehaviour
	{
		private PrefabPoolFactory _factory;

		private GameObject _pool;

		[SerializeField]
		private GameObject[] _carpets;

		[SerializeField]
		private Material _dragBuildingNormal;

		[SerializeField]
		private Material _dragBuildingFail;

		[SerializeField]
		private Material _defaultMaterial;

		public Material DefaultMaterial => _defaultMaterial;

		public Material DragBuildingNormal => _dragBuildingNormal;

		public Material DragBuildingFail => _dragBuildingFail;

		private void Awake()
		{
			_pool = new GameObject("CarpetPool");
			_pool.SetActive(false);
			_factory = new PrefabPoolFactory(_pool);
		}

		public void Release(GameObject carpet)
		{
			_factory.Release(carpet);
		}

		public GameObject Get(Size size)
		{
			// The prefab is chosen by width alone: width 1 uses _carpets[0], and a width of 0 or
			// beyond the array gives null.
			int index = size.width - 1;
			if (index >= 0 && index < _carpets.Length)
			{
				return _factory.Instantiate(_carpets[index]);
			}
			return null;
		}

		public void Collect()
		{
			_factory.Collect();
		}
	}
}
