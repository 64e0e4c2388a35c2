/*
 * One march entry inside a navigator row. It shows a progress bar, a battle marker and only the
 * buttons that fit the march's status and type. Clicks raise ON_BUTTON_ACTION_CLICK with the
 * mapped action and this item's model. OnApplyModel decides visibility from Info, while
 * OnModelChanged refreshes the remaining-time text and the bar. Buttons are wired in OnEnable and
 * unwired in OnDisable from the same fixed map.
 */
using System.Collections.Generic;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Map;

namespace Pirates.UI.Views
{
	public sealed class MapNavigatorMarchItemView : Core.BehaviourWithModel<MapNavigatorMarchModel>
	{
		#region Serialize Fields

		[SerializeField] private ButtonBehaviour _btnCancel;
		[SerializeField] private ButtonBehaviour _btnRetreat;
		[SerializeField] private ButtonBehaviour _btnSpeedUp;
		[SerializeField] private ButtonBehaviour _btnJoin;
		[SerializeField] private Slider _sldrProgress;
		[SerializeField] private Text _txtName;
		[SerializeField] private Text _txtValue;
		[SerializeField] private GameObject _goInBattle;
		[SerializeField] private ButtonBehaviour _btnInfo;

		#endregion Serialize Fields

		protected readonly OneListener<MapNavigatorItemAction, MapNavigatorMarchModel> _onButtonActionClickListener = new OneListener<MapNavigatorItemAction, MapNavigatorMarchModel>();
		public event System.Action<MapNavigatorItemAction, MapNavigatorMarchModel> ON_BUTTON_ACTION_CLICK
		{
			add { _onButtonActionClickListener.Add(value); }
			remove { _onButtonActionClickListener.Remove(value); }
		}

		/// <summary>
		/// Returns false for a null model. The data overload needs non-null data and accepts only
		/// standing Fight or Assault marches.
		/// </summary>
		public static bool IsAcceptToJoinBattle(MapNavigatorMarchModel data) { return null != data && IsAcceptToJoinBattle(data.Info); }
		public static bool IsAcceptToJoinBattle(MapNavigatorMarchData data)
		{
			return data.Status == MarchStatus.Standing &&
				 (data.Type == MarchType.Fight || data.Type == MarchType.Assault);
		}

		#region MonoBehaviour Methods
		protected override void OnEnable()
		{
			base.OnEnable();

			var buttonsActionsMap = GetButtonsActionsMap();
			foreach(var button in buttonsActionsMap.Keys)
			{
				button.OnClick += OnBtnActionClick;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			var buttonsActionsMap = GetButtonsActionsMap();
			foreach (var button in buttonsActionsMap.Keys)
			{
				button.OnClick -= OnBtnActionClick;
			}
		}
		#endregion MonoBehaviour Methods

		protected override void OnApplyModel(MapNavigatorMarchModel model)
		{
			// A null model changes nothing, so the previous visibility stays.
			if (model == null)
				return;

			// The bar shows for Hike and GoBack marches and for standing Deposit marches. A
			// standing Fight march, for example, hides it and shows the battle marker instead.
			var isVisibleProgress = model.Info.Status == MarchStatus.GoBack
				|| model.Info.Status == MarchStatus.Hike;

			isVisibleProgress = isVisibleProgress || IsProduceResources(model.Info);

			_sldrProgress.gameObject.SetActive(isVisibleProgress);
			_goInBattle.SetActive(IsInBattle(model.Info));

			// Each button matches one state: Cancel on Hike, Retreat while standing at a deposit,
			// SpeedUp on GoBack, and Join in a standing Fight or Assault. Info is never toggled
			// here.
			_btnCancel.gameObject.SetActive(model.Info.Status == MarchStatus.Hike);
			_btnRetreat.gameObject.SetActive(IsProduceResources(model.Info));
			_btnSpeedUp.gameObject.SetActive(model.Info.Status == MarchStatus.GoBack);
			_btnJoin.gameObject.SetActive(IsAcceptToJoinBattle(model.Info));

			_txtName.text = model.LabelName;
		}

		protected override void OnModelChanged(MapNavigatorMarchModel model)
		{
			_txtValue.text = model.LabelRemainingTime;
			// CurrentTime over DurationTime, clamped to 0..1, so a value past the duration still
			// shows a full bar.
			_sldrProgress.value = Mathf.Clamp01((float)(model.CurrentTime / model.DurationTime));
			// Returned marches flip the slider direction and mirror the fill on x, so the bar
			// fills from the right.
			_sldrProgress.direction = (model.IsReturned) ?
				Slider.Direction.RightToLeft : Slider.Direction.LeftToRight;

			_sldrProgress.fillRect.localScale = (model.IsReturned) ?
				new Vector2(-1, 1) : Vector2.one;
		}

		/// <summary>
		/// Uses the same condition as IsAcceptToJoinBattle: a standing Fight or Assault march
		/// counts as in battle.
		/// </summary>
		private bool IsInBattle(MapNavigatorMarchData data)
		{
			return data.Status == MarchStatus.Standing &&
				   (data.Type == MarchType.Fight || data.Type == MarchType.Assault);
		}

		private bool IsProduceResources(MapNavigatorMarchData data)
		{
			return data.Type == MarchType.Deposit && data.Status == MarchStatus.Standing;
		}

		/// <summary>
		/// A new map is built on each call. All five buttons must be assigned, since Dictionary
		/// rejects null keys.
		/// </summary>
		private Dictionary<ButtonBehaviour, MapNavigatorItemAction> GetButtonsActionsMap()
		{
			return new Dictionary<ButtonBehaviour, MapNavigatorItemAction>
			{
				{_btnCancel, MapNavigatorItemAction.MarchCancel},
				{_btnJoin, MapNavigatorItemAction.MarchJoin},
				{_btnRetreat, MapNavigatorItemAction.MarchRetreat},
				{_btnSpeedUp, MapNavigatorItemAction.MarchSpeedUp},
				{_btnInfo, MapNavigatorItemAction.MarchInfo},
			};
		}

		private void OnBtnActionClick(ButtonBehaviour button)
		{
			_onButtonActionClickListener.SafeInvoke(GetButtonsActionsMap()[button], Model);
		}

	}
}
