/*
 * View for the search tab. Both the search button and the end of input editing raise SEARCH, and
 * INFO and JOIN from each row are forwarded by clan id. SetContent reuses row objects by moving
 * them between the scroll transform and a pool transform. Surplus rows go to the pool, and missing
 * rows come from the pool or are instantiated from the prefab before every row is filled in order.
 * A flag records whether the user has edited the input since its text was last set through
 * SearchInputField.
 */
using System;
using Common.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{

	public class SearchClanTabView : MonoBehaviour
	{
		[SerializeField] private Text _inputPlaceholderText;
		[SerializeField] private InputFieldOverride _searchInputField;
		[SerializeField] private Text _searchText;
		[SerializeField] private Button _searchButton;

		[SerializeField] private GameObject _noResultObject;
		[SerializeField] private Text _emptyScrollText;

		[SerializeField] private Transform _scrollTransform;
		[SerializeField] private Transform _poolTransform;
		[SerializeField] private GameObject _prefabObject;

		private bool _inputChanged;

		private OneListener _searchListener = new OneListener();
		private OneListener<int> _infoListener = new OneListener<int>();
		private OneListener<int> _joinListener = new OneListener<int>();

		public event Action SEARCH
		{
			add{_searchListener.Add(value);}
			remove{_searchListener.Remove(value);}
		}

		public event Action<int> INFO
		{
			add{_infoListener.Add(value);}
			remove{_infoListener.Remove(value);}
		}

		public event Action<int> JOIN
		{
			add{_joinListener.Add(value);}
			remove{_joinListener.Remove(value);}
		}

		void Awake()
		{
			if(_searchButton)
			{
				_searchButton.onClick.AddListener(_searchListener.Invoke);
			}
			if(_searchInputField)
			{
				// Unity raises onEndEdit on submit and also when the field loses focus, so leaving
				// the field also searches.
				_searchInputField.onEndEdit.AddListener(SubmitHandler);
			}
			if(_searchInputField)
			{
				_searchInputField.onValueChanged.AddListener(InputChangedHandler);
			}
		}

		private void SubmitHandler(string value)
		{
			_searchListener.Invoke();
		}

		public void SetContent(SearchClanTabEntity entity)
		{
			if(_inputPlaceholderText)
			{
				_inputPlaceholderText.text = entity.DefaultSearchInput;
			}
			if(_searchText)
			{
				_searchText.text = entity.SearchText;
			}
			// Moves surplus rows from the end, e.g. 5 rows and 3 entries move rows 4 and 3 to the
			// pool; false keeps their local transform values.
			for(int i = _scrollTransform.childCount - 1; i >= entity.List.Count; i--)
			{
				_scrollTransform.GetChild(i).SetParent(_poolTransform, false);
			}
			for(int i = 0; i < entity.List.Count; i++)
			{
				// Rows 0 to i-1 already exist, so a row appended here becomes child i.
				if(i >= _scrollTransform.childCount)
				{
					if(_poolTransform.childCount > 0)
					{
						_poolTransform.GetChild(0).SetParent(_scrollTransform, false);
					}else
					{
						var gameObj = Instantiate(_prefabObject);
						gameObj.transform.SetParent(_scrollTransform, false);
					}
				}
				// Each prefab instance must carry a SearchClanItemView, or this throws.
				var view = _scrollTransform.GetChild(i).GetComponent<SearchClanItemView>();
				view.SetContent(entity.List[i]);
				// The row events keep one copy of a handler, so adding again on a reused row still
				// raises INFO or JOIN once per click.
				view.INFO += InfoHandler;
				view.JOIN += JoinHandler;
			}
			if(_noResultObject)
			{
				_noResultObject.SetActive(entity.List.Count == 0);
			}

			if(_emptyScrollText)
			{
				_emptyScrollText.text = entity.EmptyText;
			}
		}

		/// <summary>
		/// The flag is cleared after the assignment, so a change callback raised by setting the
		/// text does not leave it set.
		/// </summary>
		public string SearchInputField
		{
			get{return _searchInputField.text;}
			set
			{
				_searchInputField.text = value;
				_inputChanged = false;
			}
		}

		/// <summary>
		/// True after any edit reported by onValueChanged, until the text is next set through
		/// SearchInputField.
		/// </summary>
		public bool InputChanged
		{
			get{return _inputChanged;}
		}

		private void JoinHandler(int clanId)
		{
			_joinListener.Invoke(clanId);
		}

		private void InfoHandler(int clanId)
		{
			_infoListener.Invoke(clanId);
		}

		private void InputChangedHandler(string text)
		{
			_inputChanged = true;
		}
	}

}
