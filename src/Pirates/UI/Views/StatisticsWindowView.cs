/*
 * Hosts the four statistics tabs and a tab bar. On enable, each tab view, all of which implement
 * ILocalizeableContainer, is registered with AddContainer.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class StatisticsWindowView : UnityEngine.UI.LocalizedWindowView
    {
        [SerializeField]
        internal ContentEconomicsView ContentEconomics;
        [SerializeField]
        internal ContentMilitaryView ContentMilitary;
        [SerializeField]
        internal ContentHeroView ContentHero;
        [SerializeField]
        internal ContentPowerView ContentPower;
        [SerializeField]
        internal TabBarComponent TabBarComponent;

        protected override void OnEnable()
        {
            base.OnEnable();   

            AddContainer(ContentEconomics);
            AddContainer(ContentMilitary);
            AddContainer(ContentHero);
            AddContainer(ContentPower);
            
        }       

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            // Passing true includes inactive children, so fields on tabs that are not currently
            // shown are also returned.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }
    }
}
