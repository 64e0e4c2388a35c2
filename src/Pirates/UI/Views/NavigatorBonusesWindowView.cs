/*
 * Renders the navigator bonus window model with rows taken from two component pools, one for
 * reached bonuses and one for the rest, and registers each row for localization. Both pools are
 * emptied first and their unused instances hidden last, so applying a model again reuses rows
 * rather than adding more.
 */
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class NavigatorBonusesWindowView:LocalizedWindowViewWithModel<NavigatorBonusesWindowModel>
    {
        [SerializeField]
        private ComponentPoolFactory _selectedPoolFactory;
        [SerializeField]
        private ComponentPoolFactory _allPoolFactory;

        protected override void OnApplyModel(NavigatorBonusesWindowModel model)
        {
            base.OnApplyModel(model);
            if (null == model)
            {
                return;
            }
            _selectedPoolFactory.PutInstancesToPool();
            _allPoolFactory.PutInstancesToPool();
            // The selected pool's Get receives a running index starting at 1; the other pool's Get
            // receives none.
            int index = 1;
            foreach (var item in model.ContentSelectedLevels)
            {
                NavigatorBonusView bonusView = _selectedPoolFactory.Get<NavigatorBonusView>(index++);
                AddLocalizedField(bonusView);
                bonusView.Model = item;
            }
            foreach (var item in model.ContentAllLevels)
            {
                NavigatorBonusView bonusView = _allPoolFactory.Get<NavigatorBonusView>();
                AddLocalizedField(bonusView);
                bonusView.Model = item;
            }
            _selectedPoolFactory.HideUnusedInstances();
            _allPoolFactory.HideUnusedInstances();
        }

        /// <summary>
        /// The body is empty, so only OnApplyModel rebuilds the rows.
        /// </summary>
        protected override void OnModelChanged(NavigatorBonusesWindowModel model)
        {
        }
    }
}
