/*
 * Creates treatment progress-bar views from a prefab, gives each one the layout container and the
 * pool object, and keeps every created view in Collection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views{

	public class TreatPBContainerView : MonoBehaviour{
		[SerializeField]
		private GameObject _unitProgressBarPrefab;

		[SerializeField]
		private GameObject _pool;

		[SerializeField]
		private VerticalLayoutGroup _container;

	    private List<TreatPBView> _collection = new List<TreatPBView>();
	    public List<TreatPBView> Collection { get { return _collection; } }

        public void Initialize(){
			_collection.Clear();
		}

		/// <summary>
		/// Every call instantiates a new view and nothing is reused from the pool. Initialize only
		/// empties the list; it does not destroy the views.
		/// </summary>
		public TreatPBView AddView(){
			TreatPBView treatPB = null;

			treatPB = Instantiate(_unitProgressBarPrefab).GetComponent<TreatPBView>();
			treatPB.SetContainer(_container);
			treatPB.SetPoolContainer(_pool);

			if (treatPB == null){
				return null;
			}

			_collection.Add(treatPB);

			return treatPB;
		}
	}
}
