/*
 * Shows a clan tab: a description, optional edit and leave buttons, and a scrolling list of member
 * rows built from a ClanTabEntity. Button clicks and the rows' INFO and PLACEHOLDER events are
 * re-raised as this view's own events.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Utilities;
using System.Collections.Generic;

namespace Pirates.UI.Windows
{
	public class ClanTabView : MonoBehaviour
	{
		[SerializeField]
		private Text _descriptionText;
		[SerializeField]
		private Text _editText;
		[SerializeField]
		private GameObject _editObject;
		[SerializeField]
		private Button _editButton;
		[SerializeField]
		private Text _leaveText;
		[SerializeField]
		private Button _leaveButton;
		[SerializeField]
		private GameObject _leaveObject;
		[SerializeField]
		private Transform _scrollTransform;
		[SerializeField]
		private GameObject _itemPrefab;

		private OneListener _editListener = new OneListener();
		private OneListener _leaveListener = new OneListener();
		private OneListener<int> _infoListener = new OneListener<int>();
		private OneListener<int> _placeholderListener = new OneListener<int>();

		/// <summary>
		/// Rows created so far; unneeded ones are hidden but never destroyed, so the list only
		/// grows.
		/// </summary>
		private List<ClanMemberItemView> _list = new List<ClanMemberItemView>();

		public event System.Action EDIT
		{
			add { _editListener.Add(value); }
			remove { _editListener.Remove(value); }
		}

		public event System.Action LEAVE
		{
			add { _leaveListener.Add(value); }
			remove { _leaveListener.Remove(value); }
		}

		public event System.Action<int> INFO
		{
			add { _infoListener.Add(value); }
			remove { _infoListener.Remove(value); }
		}

		public event System.Action<int> PLACEHOLDER
		{
			add { _placeholderListener.Add(value); }
			remove { _placeholderListener.Remove(value); }
		}

		private void Awake()
		{
			// An unassigned Unity reference tests false, so each optional button is wired only
			// when it is set.
			if (_editButton)
				_editButton.onClick.AddListener(_editListener.Invoke);
			if (_leaveButton)
				_leaveButton.onClick.AddListener(_leaveListener.Invoke);
		}

		public void SetContent(ClanTabEntity entity)
		{
			if (_editText)
				_editText.text = entity.Edit;

			if (_leaveText)
				_leaveText.text = entity.Leave;

			if (_leaveObject)
				_leaveObject.SetActive(entity.EnableLeave);

			if (_editObject)
				_editObject.SetActive(entity.EnableEdit);

			if (_descriptionText)
				_descriptionText.text = entity.Description;
			
			// Hides surplus rows: with 5 rows and 3 entries, indices 4 and 3 are deactivated; when
			// there are no more rows than entries, this loop does nothing.
			for (int i = _list.Count - 1; i >= entity.List.Count; i--)
			{				
				_list[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < entity.List.Count; i++)
			{
				// A row is instantiated only when the index reaches the current count, and its
				// INFO and PLACEHOLDER handlers are attached once, at creation, so reused rows are
				// not subscribed again.
				if (_list.Count <= i)
				{
					var obj = GameObject.Instantiate(_itemPrefab);
					obj.transform.SetParent(_scrollTransform, false);
					_list.Add(obj.GetComponent<ClanMemberItemView>());
					_list[i].INFO += InfoHandler;
					_list[i].PLACEHOLDER += PlaceholderHandler;
				}
				
				// Reactivates a row that an earlier call may have hidden before filling it.
				_list[i].gameObject.SetActive(true);

				_list[i].SetContent(entity.List[i]);
			}
		}

		private void InfoHandler(int userId)
		{
			_infoListener.Invoke(userId);
		}

		private void PlaceholderHandler(int userId)
		{
			_placeholderListener.Invoke(userId);
		}
	}
}
