/*
 * Renders the reinforcement list window from a ReinforcementsModel: a capacity bar with text, an
 * empty-state warning, and one pooled ReinforcementItem per reinforcement. Each redraw returns all
 * items to the pool and reissues them in list order, forwarding every item's click events to this
 * view's own events for the mediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates.UI.Items;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public sealed class ReinforcementWindowView : LocalizedWindowViewWithModel<ReinforcementsModel>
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

		protected override void OnModelChanged(ReinforcementsModel model)
		{
			int sumValue = model.Reinforcements.Sum(temp => temp.CountUnits);
			// Fill fraction is total units over capacity, clamped to 0..1; for example 30 units
			// with capacity 120 gives 0.25 and text "30/120", and 150 units gives a full bar with
			// "150/120".
			_sldClanCastleCapacity.value = Mathf.Clamp01(sumValue/model.BuildingCapacity);
			_txtClanCastleCapacity.text = string.Format("{0}/{1:N0}", sumValue, model.BuildingCapacity);
			
			// With no reinforcements the warning shows and the item container is hidden; otherwise
			// the reverse.
			_goWarningContent.SetActive(model.Reinforcements.Count == 0);
			_reinforcementPoolFactory.gameObject.SetActive(model.Reinforcements.Count > 0);
			_reinforcementPoolFactory.PutInstancesToPool();
			foreach (ReinforcementModel reinforcementModel in model.Reinforcements)
			{
				ReinforcementItem item = _reinforcementPoolFactory.Get<ReinforcementItem>();
				item.ON_CANCEL_CLICK += _onCancelClickListener.Invoke;
				item.ON_COORDINATES_CLICK += _onCoordinatesClickListener.Invoke;
				item.ON_INFO_CLICK += _onInfoClickListener.Invoke;
				AddLocalizedField(item);
				// The model is assigned after the events are wired and the item is registered for
				// localization.
				item.Model = reinforcementModel;
			}
			// Pooled items not handed out in this pass are hidden.
			_reinforcementPoolFactory.HideUnusedInstances();
		}

		public override IEnumerable<ALocalizedField> LocalizedFields
		{
			get { return GetComponentsInChildren<ALocalizedField>(true); }
		}

		#region Inspector variables

#pragma warning disable 0649

		[SerializeField] private GameObject _goWarningContent;
		[SerializeField] private ComponentPoolFactory _reinforcementPoolFactory;
		[SerializeField] private Slider _sldClanCastleCapacity;
		[SerializeField] private Text _txtClanCastleCapacity;
		
#pragma warning restore 0649

		#endregion

		#region Custom variables

		private readonly OneListener<ReinforcementModel> _onInfoClickListener = new OneListener<ReinforcementModel>();
		private readonly OneListener<ReinforcementModel> _onCancelClickListener = new OneListener<ReinforcementModel>();
		private readonly OneListener<Point> _onCoordinatesClickListener = new OneListener<Point>();

		#endregion
	}
}
