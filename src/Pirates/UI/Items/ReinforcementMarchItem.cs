/*
 * Shows a reinforcement march as a troop count, the sender name and a list of troop rows taken
 * from a component pool, and re-raises each row's info click as ON_INFO_CLICK with that troop's
 * model. Every model change releases all pooled rows and builds one new row per troop.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Pirates.UI.Models;
using UnityEngine.Events;

namespace Pirates.UI.Items
{
    /// <summary>
    /// View for displaying march that is going to reinforce
    /// </summary>
    public sealed class ReinforcementMarchItem : MapCampaignItem<ReinforcementMarchModel>
    {
        #region INSPECTOR

        // Inspector fields can be here
        [SerializeField] private Text _txtTotalTroops;
        [SerializeField] private Text _txtTroops;
        [SerializeField] private global::Utilities.ComponentPoolFactory _troopsFactory;
        #endregion


        #region FIELDS

        private readonly OneListener<TroopModel> _onInfoClickListener = new OneListener<TroopModel>();

        #endregion


        #region PUBLIC

        public event System.Action<TroopModel> ON_INFO_CLICK
        {
            add { _onInfoClickListener.Add(value); }
            remove { _onInfoClickListener.Remove(value); }
        }

        #endregion


        protected override void OnModelChanged(ReinforcementMarchModel model)
        {
            _txtTroops.text = model.CountTroops.ToString();
            _txtTotalTroops.text = model.SenderName;

            // The list is rebuilt from scratch on each change, so no row from the previous call
            // stays in use.
            _troopsFactory.ReleaseAllInstances();

            foreach (TroopModel instance in model.Troops)
            {
                TroopItem troopItem = _troopsFactory.Get<TroopItem>();
                // Each row forwards its info click to OnTroopItemInfoClicked, which passes it on
                // through this item's listener.
                troopItem.ON_INFO_CLICK += OnTroopItemInfoClicked;
                troopItem.Model = instance;
            }
        }

        private void OnTroopItemInfoClicked(TroopModel troopModel)
        {
            _onInfoClickListener.SafeInvoke(troopModel);
        }
    }
}
