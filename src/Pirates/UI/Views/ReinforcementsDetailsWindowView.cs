/*
 * Shows the detail of one reinforcement: an embedded ReinforcementItem for the summary, either a
 * hero panel or a no-hero panel, the total troop text and one pooled TroopItem per troop. The
 * embedded item's events and the hero button are wired only while the view is enabled, and each
 * click is re-raised through this view's own events. SetData must be called to fill the view and
 * to set the model that the hero button reports.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Items;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public sealed class ReinforcementsDetailsWindowView : LocalizedWindowView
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

		public event Action<TroopModel> ON_TROOP_INFO_CLICK
		{
			add { _onTroopInfoClickListener.Add(value); }
			remove { _onTroopInfoClickListener.Remove(value); }
		}

		public event Action<Point> ON_COORDINATES_CLICK
		{
			add { _onCoordinatesClickListener.Add(value); }
			remove { _onCoordinatesClickListener.Remove(value); }
		}

		public event Action<ReinforcementModel> ON_HERO_INFO_CLICK
		{
			add { _onHeroInfoClickListener.Add(value); }
			remove { _onHeroInfoClickListener.Remove(value); }
		}

		public override IEnumerable<ALocalizedField> LocalizedFields
		{
			get { return GetComponentsInChildren<ALocalizedField>(true); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Forward the embedded item's clicks unchanged; OnDisable removes the same method
			// groups, which compare equal as delegates, so repeated enable cycles do not stack
			// handlers.
			_reinforcementItem.ON_INFO_CLICK += _onInfoClickListener.Invoke;
			_reinforcementItem.ON_CANCEL_CLICK += _onCancelClickListener.Invoke;
			_reinforcementItem.ON_COORDINATES_CLICK += _onCoordinatesClickListener.Invoke;

			_btnHeroInfo.onClick.AddListener(OnHeroInfoClick);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			_reinforcementItem.ON_INFO_CLICK -= _onInfoClickListener.Invoke;
			_reinforcementItem.ON_CANCEL_CLICK -= _onCancelClickListener.Invoke;
			_reinforcementItem.ON_COORDINATES_CLICK -= _onCoordinatesClickListener.Invoke;

			// RemoveAllListeners clears every listener on the hero button, including any added
			// outside this view.
			_btnHeroInfo.onClick.RemoveAllListeners();
		}

		public void SetData(ReinforcementModel model)
		{
			_model = model;

			_noHeroPanel.SetActive(!model.HasHero);
			_hasHeroPanel.SetActive(model.HasHero);
			// Hero name, icon and level are written only when a hero exists, so the hidden hero
			// panel keeps whatever values it had before.
			if (model.HasHero)
			{
				_txtHeroName.text = model.HeroName;
				_imgHeroIcon.SetSprite(model.HeroIcon);
				_txtHeroLevel.text = model.HeroLevel.ToString();
			}

			_txtTotalTroops.text = model.CountUnitsText;

			// Troop items from a previous SetData are released before one TroopItem per troop is
			// taken from the pool.
			_troopsPoolFactory.ReleaseAllInstances();

			foreach (TroopModel troopModel in model.Troops)
			{
				TroopItem item = _troopsPoolFactory.Get<TroopItem>();
				item.ON_INFO_CLICK += _onTroopInfoClickListener.Invoke;
				item.Model = troopModel;
			}

			_reinforcementItem.Model = model;
		}

		private void OnHeroInfoClick()
		{
			// Reports the model from the last SetData; before any SetData this is null.
			_onHeroInfoClickListener.SafeInvoke(_model);
		}

		#region Inspector variables

#pragma warning disable 0649

		[SerializeField] private ReinforcementItem _reinforcementItem;

		[Space] [SerializeField] private GameObject _noHeroPanel;
		[SerializeField] private GameObject _hasHeroPanel;
		[SerializeField] private ImageOverride _imgHeroIcon;
		[SerializeField] private Text _txtHeroName;
		[SerializeField] private Text _txtHeroLevel;
		[SerializeField] private ButtonBehaviour _btnHeroInfo;

		[Space] [SerializeField] private Text _txtTotalTroops;
		[SerializeField] private ComponentPoolFactory _troopsPoolFactory;

#pragma warning restore 0649

		#endregion

		#region Custom variables

		/// <summary>
		/// Set by SetData and read only by the hero button handler.
		/// </summary>
		private ReinforcementModel _model;

		private readonly OneListener<ReinforcementModel> _onInfoClickListener = new OneListener<ReinforcementModel>();
		private readonly OneListener<ReinforcementModel> _onCancelClickListener = new OneListener<ReinforcementModel>();
		private readonly OneListener<TroopModel> _onTroopInfoClickListener = new OneListener<TroopModel>();
		private readonly OneListener<Point> _onCoordinatesClickListener = new OneListener<Point>();
		private readonly OneListener<ReinforcementModel> _onHeroInfoClickListener = new OneListener<ReinforcementModel>();

		#endregion
	}
}
