/*
 * Unity view for the create/heal section. It shows the resource cost list, the build time and
 * instant price with their buttons, and an in-progress block with cancel, accelerate and a
 * progress slider. Initialize hooks the four button clicks to the public events, so it must run
 * before any click can reach a subscriber. Two state methods switch between the waiting layout and
 * the in-progress layout by toggling the same four objects in opposite ways.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class CreateHealUnitContainerView : MonoBehaviour
	{
		/// <summary>
		/// Objects shown while waiting to create and hidden in the in-progress state.
		/// </summary>
		[SerializeField]
		private GameObject _titleContainer;
		[SerializeField]
		private Text _title;

		[SerializeField]
		private CreateUnitResourceContainerView _resourceContainerView;

		[SerializeField]
		private GameObject _createHealContainer;
		[SerializeField]
		private Text _createTime;
		[SerializeField]
		private Button _createButton;
		[SerializeField]
		private Text _createButtonTitle;
		[SerializeField]
		private Text _instantPrice;
		[SerializeField]
		private Button _instantCreateButton;
		[SerializeField]
		private Text _instantCreateButtonTitle;


		/// <summary>
		/// Objects of the in-progress block, shown only by SetResearchInProgressState.
		/// </summary>
		[SerializeField]
		private GameObject _createInProgressContainer;
		[SerializeField]
		private Button _cancelButton;
		[SerializeField]
		private Text _cancelButtonTitle;
		[SerializeField]
		private Button _accelerateButton;
		[SerializeField]
		private Text _accelerateButtonTitle;
		[SerializeField]
		private Text _createInProgressTitle;
		[SerializeField]
		private Slider _progressSlider;
		[SerializeField]
		private Text _progresSliderTitle;

		public event Action CREATE_CLICK
		{
			add { _onCreateClick.Add(value); }
			remove { _onCreateClick.Remove(value); }
		}

		public event Action INSTANT_CLICK
		{
			add { _onInstantClick.Add(value); }
			remove { _onInstantClick.Remove(value); }
		}

		public event Action CANCEL_CLICK
		{
			add { _onCancelClick.Add(value); }
			remove { _onCancelClick.Remove(value); }
		}

		public event Action ACCELERATE_CLICK
		{
			add { _onAccelerateClick.Add(value); }
			remove { _onAccelerateClick.Remove(value); }
		}

		/// <summary>
		/// Initialize wires each button's onClick to one of these, and the public events add and
		/// remove handlers on them.
		/// </summary>
		readonly OneListener _onCreateClick = new OneListener();
		readonly OneListener _onInstantClick = new OneListener();
		readonly OneListener _onCancelClick = new OneListener();
		readonly OneListener _onAccelerateClick = new OneListener();

		public void Initialize(LocalizationManager localizationManager)
		{
			// Each Initialize call adds the listeners to the buttons again, so repeated calls
			// raise each event more than once per click.
			_resourceContainerView.Initialize();
			_createButton.onClick.AddListener(_onCreateClick.Invoke);
			_instantCreateButton.onClick.AddListener(_onInstantClick.Invoke);
			_cancelButton.onClick.AddListener(_onCancelClick.Invoke);
			_accelerateButton.onClick.AddListener(_onAccelerateClick.Invoke);
		}

		public void SetTitleText(string value)
		{
			_title.text = value;
		}

		public void SetCreateInProgressTitleText(string value)
		{
			_createInProgressTitle.text = value;
		}

		public void SetCreateButtonTitle(string value)
		{
			_createButtonTitle.text = value;
		}

		public void SetInstantCreateButtonTitle(string value)
		{
			_instantCreateButtonTitle.text = value;
		}

		public void SetCancelButtonTitle(string value)
		{
			_cancelButtonTitle.text = value;
		}

		public void SetAccelerateButtonTitle(string value)
		{
			_accelerateButtonTitle.text = value;
		}

		/// <summary>
		/// These set the range the slider value is placed in; the state mediator passes negative
		/// times so the bar fills as time runs down.
		/// </summary>
		public void SetMinSLiderValue(float minValue)
		{
			_progressSlider.minValue = minValue;
		}

		public void SetMaxSliderValue(float maxValue)
		{
			_progressSlider.maxValue = maxValue;
		}

		public void SetProgressBarValue(float value)
		{
			_progressSlider.value = value;
		}

		public void SetProgressBartitle(string value)
		{
			_progresSliderTitle.text = value;
		}

		public void SetCreateTime(string createTime)
		{
			_createTime.text = createTime;
		}

		/// <summary>
		/// Shown as a plain integer with no number formatting.
		/// </summary>
		public void SetInstantPrice(int instantPrice)
		{
			_instantPrice.text = instantPrice.ToString();
		}

		/// <summary>
		/// Hides the title, resources and create block and shows the in-progress block;
		/// SetWaitingCreateState does the reverse.
		/// </summary>
		public void SetResearchInProgressState()
		{
			_titleContainer.gameObject.SetActive(false);
			_resourceContainerView.gameObject.SetActive(false);
			_createInProgressContainer.gameObject.SetActive(true);
			_createHealContainer.gameObject.SetActive(false);
		}

		public void SetWaitingCreateState()
		{
			_titleContainer.gameObject.SetActive(true);
			_resourceContainerView.gameObject.SetActive(true);
			_createInProgressContainer.gameObject.SetActive(false);
			_createHealContainer.gameObject.SetActive(true);
		}

		public void AddRecource(int id, int count, bool isValid)
		{
			_resourceContainerView.AddResource(id, count, isValid);
		}

		public void ClearResources()
		{
			_resourceContainerView.ClearData();
		}

		/// <summary>
		/// Clears only the resource list; texts, slider and the visible block stay as they are.
		/// </summary>
		public void Clear()
		{
			_resourceContainerView.ClearData();
		}
	}
}
