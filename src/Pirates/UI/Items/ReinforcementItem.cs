/*
 * Displays one reinforcement in a list row or detail panel and turns its three button presses into
 * events that carry the row's model or a map point. Button listeners are wired only while the
 * component is enabled, so a pooled or hidden row raises nothing. OnModelChanged copies the
 * avatar, sender name, unit count and coordinate text onto the widgets.
 */
using System;
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Items
{
	public sealed class ReinforcementItem : BehaviourWithModel<ReinforcementModel>
	{
		public event Action<ReinforcementModel> ON_INFO_CLICK
		{
			add { _onInfoClickListener.Add(value); }
			remove { _onInfoClickListener.Remove(value); }
		}

		public event Action<ReinforcementModel> ON_CANCEL_CLICK
		{
			add { _onCancelClickListener.Add(value); }
			remove { _onCancelClickListener.Remove(value); }
		}

		public event Action<Point> ON_COORDINATES_CLICK
		{
			add { _onCoordinatesClickListener.Add(value); }
			remove { _onCoordinatesClickListener.Remove(value); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			_btnInfo.onClick.AddListener(OnBtnInfoClicked);
			_btnRevoke.onClick.AddListener(OnBtnCancelClicked);
			_btnCoordinates.onClick.AddListener(OnCoordinatesClicked);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// RemoveAllListeners also drops any listener added to these buttons by other code, not
			// just the three added in OnEnable.
			_btnInfo.onClick.RemoveAllListeners();
			_btnRevoke.onClick.RemoveAllListeners();
			_btnCoordinates.onClick.RemoveAllListeners();
		}

		protected override void OnModelChanged(ReinforcementModel model)
		{
			_imgIcon.SetSprite(model.Avatar);
			_txtHeader.text = model.SenderName;
			_txtTroopsValue.text = model.CountUnits.ToString();
			_txtCoordinates.text = model.Coordinates;
		}

		private void OnBtnInfoClicked()
		{
			_onInfoClickListener.SafeInvoke(Model);
		}

		private void OnBtnCancelClicked()
		{
			_onCancelClickListener.SafeInvoke(Model);
		}

		private void OnCoordinatesClicked()
		{
			// Passes the Point held in Info cast to ReinforcementData, not the Coordinates display
			// string; the as-cast gives null for any other Info type, so this relies on Info being
			// a ReinforcementData.
			_onCoordinatesClickListener.SafeInvoke((Model.Info as Map.ReinforcementData).Coordinates);
		}

		#region Inspector variables

#pragma warning disable 0649

		[SerializeField] private Text _txtHeader;
		[SerializeField] private ImageOverride _imgIcon;
		[SerializeField] private Text _txtTroopsValue;
		[SerializeField] private Text _txtCoordinates;
		[SerializeField] private ButtonBehaviour _btnRevoke;
		[SerializeField] private ButtonBehaviour _btnCoordinates;
		[SerializeField] private ButtonBehaviour _btnInfo;

#pragma warning restore 0649

		#endregion

		#region Custom variables

		/// <summary>
		/// Listener holders behind the three public events; the event accessors add and remove
		/// handlers through them.
		/// </summary>
		private readonly OneListener<ReinforcementModel> _onInfoClickListener = new OneListener<ReinforcementModel>();
		private readonly OneListener<ReinforcementModel> _onCancelClickListener = new OneListener<ReinforcementModel>();
		private readonly OneListener<Point> _onCoordinatesClickListener = new OneListener<Point>();

		#endregion
	}
}
