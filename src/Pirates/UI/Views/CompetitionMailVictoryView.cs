/*
 * Window view for a competition victory mail. It shows top info (name, banner, description, date,
 * time), a list of reward rows, and a bottom panel with delete and arrow buttons. SetData is a
 * coroutine that fills these in three yielded stages. For the rows it starts SetBonuses, which
 * reuses existing row views, creates more from a prefab when needed and hides the rest. Button
 * clicks reach subscribers through three OneListener fields, with the Unity button listeners added
 * in OnEnable and removed in OnDisable. Most property accessors skip a missing UI reference and
 * return an empty string or false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class CompetitionMailVictoryView : BaseWindowView, IDisposable
	{
		#region Properties

		/// <summary>
		/// Showing the preloader hides both the main and bottom containers, and hiding it shows
		/// them again. The getter reads only the preloader object.
		/// </summary>
		public bool Preloader
		{
			get { return _preloader.activeSelf; }
			set
			{
				_mainContainer.SetActive(!value);
				_bottomContainer.SetActive(!value);
				_preloader.SetActive(value);
			}
		}

		#region Top container elements

		public string CompetitionTitle
		{
			get { return _competitionName != null ? _competitionName.text : string.Empty; }
			set { if (_competitionName != null) _competitionName.text = value; }
		}

		public AsyncSprite Banner
		{
			get { return _banner != null ? _banner.GetSprite() : null; }
			set { if (_banner != null) _banner.SetSprite(value); }
		}

		public string CompetitionDescription
		{
			get { return _description != null ? _description.text : string.Empty; }
			set { if (_description != null) _description.text = value; }
		}

		public string DateText
		{
			get { return _dateLabel != null ? _dateLabel.text : string.Empty; }
			set { if (_dateLabel != null) _dateLabel.text = value; }
		}

		public string TimeText
		{
			get { return _timeLabel != null ? _timeLabel.text : string.Empty; }
			set { if (_timeLabel != null) _timeLabel.text = value; }
		}

		#endregion

		#region Bottom container elements

		public string BonusesLabel
		{
			get { return _bonusesLabel != null ? _bonusesLabel.text : string.Empty; }
			set { if (_bonusesLabel != null) _bonusesLabel.text = value; }
		}

		public string DeleteButtonText
		{
			get { return _deleteButtonText != null ? _deleteButtonText.text : string.Empty; }
			set { if (_deleteButtonText != null) _deleteButtonText.text = value; }
		}

		public bool DeleteButtonEnable
		{
			get { return _deleteButton != null ? _deleteButton.gameObject.activeSelf : false; }
			set { if (_deleteButton != null) _deleteButton.gameObject.SetActive(value); }
		}

		public bool RightArrowEnable
		{
			get { return _rightArrow != null ? _rightArrow.gameObject.activeSelf : false; }
			set { if (_rightArrow != null) _rightArrow.gameObject.SetActive(value); }
		}

		public bool LeftArrowEnable
		{
			get { return _leftArrow != null ? _leftArrow.gameObject.activeSelf : false; }
			set { if (_leftArrow != null) _leftArrow.gameObject.SetActive(value); }
		}

		#endregion

		#endregion

		#region Sititions

		/// <summary>
		/// Reuses every row view under the container, active or not, in child order. Example: with
		/// 5 existing rows and 3 rewards, rows 0–2 are reused, then rows 3 and 4 are cleared, moved
		/// to the local origin and deactivated. With 2 existing rows and 4 rewards, rows 0–1 are
		/// reused and rows 2 and 3 are instantiated.
		/// </summary>
		private IEnumerator SetBonuses(List<CompetitionRewardEntity> data)
		{
			CompetitionRewardItemView[] existingViews = _bonusesContainer.GetComponentsInChildren<CompetitionRewardItemView>(true);
			List<CompetitionRewardItemView> children = new List<CompetitionRewardItemView>(existingViews);
			
			int index = 0;

			for(; index < data.Count; index++)
			{
				// No existing row at this index, so a new one is made from the prefab and parented
				// without keeping its world position.
				if(children.Count <= index)
				{
					GameObject instance = Instantiate(_bonusPrefab);

					if(instance != null)
					{
						CompetitionRewardItemView view = instance.GetComponent<CompetitionRewardItemView>();
						
						if(view != null)
						{
							view.transform.SetParent(_bonusesContainer.transform, false);
							
							children.Add(view);
						}
						else
						{
							MVC.Log.Exception(new NullReferenceException());
							
							continue;
						}
					}
				}
				else
				{
					// A reused row is cleared before new data is written to it.
					children[index].Dispose();
				}

				children[index].gameObject.SetActive(value: true);
				children[index].SetData(data[index]);
			}

			// Starts at data.Count, so this loop runs only when there were more existing rows than
			// rewards.
			while(index < existingViews.Length)
			{
				CompetitionRewardItemView view = existingViews[index];
				view.Dispose();
				view.transform.localPosition = Vector3.zero;
				view.gameObject.SetActive(value: false);
				index++;
			}
			
			yield return children;
		}

		#endregion

		#region Set data

		/// <summary>
		/// The yields split the work into three labelled stages, and the yielded strings only name
		/// each stage. StartCoroutine runs SetBonuses at once up to its only yield, so the rows are
		/// built before this coroutine yields its second stage.
		/// </summary>
		public IEnumerator SetData(CompetitionMailVictoryEntity data)
		{
			CompetitionTitle = data.CompetitionTitle;
			CompetitionDescription = data.CompetitionDescription;
			Banner = data.Banner;
			DateText = data.DateText;
			TimeText = data.TimeText;

			yield return "set top info";
			
			BonusesLabel = data.BonusesLabel;
			
			StartCoroutine(SetBonuses(data.Bonuses));
			
			yield return "set bonuses";

			DeleteButtonText = data.DeleteButtonText;
			DeleteButtonEnable = data.DeleteButtonEnable;
			RightArrowEnable = data.RightArrowEnable;
			LeftArrowEnable = data.LeftArrowEnable;
			
			yield return "all elements is build";
		}

		#endregion

		#region Clear

		public void Dispose() {}

		#endregion

		#region Btn events

		/// <summary>
		/// Subscribers are held in OneListener fields, and the private handlers below forward
		/// button clicks to them.
		/// </summary>
		public event Action OnLeftArrowClick
		{
			add { _onLeftArrow.Add(value); }
			remove { _onLeftArrow.Remove(value); }
		}

		public event Action OnRightArrowClick
		{
			add { _onRightArrow.Add(value); }
			remove { _onRightArrow.Remove(value); }
		}

		public event Action OnDeleteReportClick
		{
			add { _deleteClick.Add(value); }
			remove { _deleteClick.Remove(value); }
		}

		private void OnDeleteButtonClickHandler()
		{
			_deleteClick.Invoke();
		}

		private void OnLeftArrowClickHandler()
		{
			_onLeftArrow.Invoke();
		}

		private void OnRightArrowClickHandler()
		{
			_onRightArrow.Invoke();
		}
		
		/// <summary>
		/// Listeners are added on each enable and all of them are removed on disable, so repeated
		/// enable and disable cycles do not stack handlers.
		/// </summary>
		protected override void OnEnable()
		{
			if (_deleteButton != null)
				_deleteButton.onClick.AddListener(OnDeleteButtonClickHandler);
			
			if (_leftArrow != null)
				_leftArrow.onClick.AddListener(OnLeftArrowClickHandler);
			
			if (_rightArrow != null)
				_rightArrow.onClick.AddListener(OnRightArrowClickHandler);

			base.OnEnable();
		}

		protected override void OnDisable()
		{
			// RemoveAllListeners also drops any listener added to these buttons elsewhere.
			if (_deleteButton != null)
				_deleteButton.onClick.RemoveAllListeners();
			
			if (_leftArrow != null)
				_leftArrow.onClick.RemoveAllListeners();
			
			if (_rightArrow != null)
				_rightArrow.onClick.RemoveAllListeners();
			
			base.OnDisable();
		}

		#endregion
		
		[SerializeField]
		[Header("MAIN CONTAINERS")]
		private GameObject _mainContainer;
		[SerializeField]
		private GameObject _bottomContainer;
		[SerializeField]
		private GameObject _preloader;
		
		[SerializeField]
		[Header("TOP INFO")]
		private Text _competitionName;
		[SerializeField]
		private Image _banner;
		[SerializeField]
		private Text _description;
		[SerializeField]
		private Text _dateLabel;
		[SerializeField]
		private Text _timeLabel;

		[SerializeField]
		[Header("BONUSES CONTAINERS")]
		private Text _bonusesLabel;
		[SerializeField]
		private VerticalLayoutGroup _bonusesContainer;
		[SerializeField]
		private GameObject _bonusPrefab;
		
		[SerializeField]
		[Header("BOTTOM PANEL")]
		private Button _leftArrow;
		[SerializeField]
		private Button _rightArrow;
		[SerializeField]
		private Button _deleteButton;
		[SerializeField]
		private Text _deleteButtonText;

		private readonly OneListener _onLeftArrow = new OneListener();
		private readonly OneListener _onRightArrow = new OneListener();
		private readonly OneListener _deleteClick = new OneListener();
	}
}
