/*
 * Holds the layout objects for the garrison slot list: the row prefab, the layout group that rows
 * are placed in, a pool object, the create panel and the warning panel. AddView instantiates a
 * row, hands it the layout and pool parents, and records it in Collection.
 */
using System.Collections.Generic;
using Locations.Logics;
using Pirates.UI.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class GarrisonPBContainerView : MonoBehaviour
	{
		#region Inspector
		[SerializeField] GameObject _unitProgressBarPrefab;
		[SerializeField] GameObject _pool;
		[SerializeField] VerticalLayoutGroup _container;
		[SerializeField] GarrisonPBCreateView _garrisonPBCreate;
		[SerializeField] GameObject _warningContainer;
		[SerializeField] Text _warningText;
		#endregion
		
		#region Private fields
		List<GarrisonPBView> _collection = new List<GarrisonPBView>();
		#endregion
		
		#region Main methods
		public void Initialize()
		{
			// This only forgets the recorded rows; instantiated row objects are not destroyed
			// here.
			_collection.Clear();
		}
		#endregion
		#region Public properties
		public List<GarrisonPBView> Collection { get { return _collection; } }
		public GarrisonPBCreateView CreateItemView { get { return _garrisonPBCreate; } }
		#endregion
		
		public GarrisonPBView AddView()
		{
			GarrisonPBView item = null;
			item = Instantiate(_unitProgressBarPrefab).GetComponent<GarrisonPBView>();

			item.SetContainer(_container);
			item.SetPoolContainer(_pool);
			if (item == null)
			{
				return null;
			}
			_collection.Add(item);
			return item;
		}
		
		public GameObject WarningContainer
		{
			get{ return _warningContainer; }
		}
		
		public void SetWarningText(string value)
		{
			_warningText.text = value;
		}
		
	}
}
