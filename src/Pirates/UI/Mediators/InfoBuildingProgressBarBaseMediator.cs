/*
 * Base class for the info panel's progress-bar mediators. The factory injects services and calls
 * SetId. Mediate then binds a view and sets the bar's icon and title from that id, and
 * SetBuilding, which subclasses override, fills in a building's values. SetBaseBuffs is a shared
 * filler that compares a building's first buff at level 1 with its first buff at max level.
 * Unmediate clears the view, so SetBuilding calls belong between Mediate and Unmediate.
 */
using Injection;
using Pirates;
using Pirates.Records;
using Pirates.UI.Views;
using Utilities;
using Pirates.Mediators;
using System.Linq;
using Pirates.Types;

namespace Pirates.UI.Mediators
{
    public abstract class InfoBuildingProgressBarBaseMediator
    {
        [Inject]
        protected ISpriteManager _iconSpriteManager;

        [Inject]
        protected Pirates.Managers.LocalizationManager _localizationManager;

        [Inject]
        private BuffRecordMap _buffRecordMap;

        protected InfoUpgradeProgressBarBaseView _view;

        /// <summary>
        /// Serves both as the sprite name and as the localization key for the title; it stays null
        /// until SetId is called.
        /// </summary>
        private string _id;

        protected InfoBuildingProgressBarBaseMediator()
        {
        }

        public void SetId(string id)
        {
            this._id = id;
        }

        /// <summary>
        /// Needs injection and SetId to have run first, because the id looks up both the icon and
        /// the title.
        /// </summary>
        public virtual void Mediate(InfoUpgradeProgressBarBaseView view)
        {
            this._view = view;
            this._view.SetProgressBarIcon(_iconSpriteManager.GetSprite(this._id));
            this._view.SetProgressBarTitle(_localizationManager.Get(this._id));
        }

        public virtual void Unmediate()
        {
            this._view = null;
        }

        /// <summary>
        /// Empty by default, so subclasses that only call the base leave the view as Mediate set
        /// it.
        /// </summary>
        public virtual void SetBuilding(BuildingRecord currentBuilding)
        {
        }

        public virtual void SetBaseBuffs(BuildingRecord currentBuilding)
        {
            if(currentBuilding == null) return;

            // Fetches this building's buffs at level 1 and at max level; only the first record of
            // each array is used.
            Pirates.Records.BuffRecord[] buffRecordsFirst = _buffRecordMap.GetBuffs(
                                                    GameObjectType.Building, 
                                                    currentBuilding.id, 
                                                   1, false);

            Pirates.Records.BuffRecord[] buffRecordsLast = _buffRecordMap.GetBuffs(
                                                   GameObjectType.Building, 
                                                   currentBuilding.id, 
                                                   currentBuilding.MaxLevel, false);

            Pirates.Records.BuffRecord firstBuffRecord = buffRecordsFirst != null ? buffRecordsFirst.FirstOrDefault() : null;
            Pirates.Records.BuffRecord lastBuffRecord   = buffRecordsLast != null ? buffRecordsLast.FirstOrDefault() : null;
            
            // The view stays unchanged when either level has no buff record.
            if (firstBuffRecord == null || lastBuffRecord == null) return;


            // The bar fill is the level-1 buff value divided by the max-level value.
            float complete = firstBuffRecord.value / lastBuffRecord.value;
            this._view.SetProgressBarValue(complete);

            // Both percent math types get a % suffix: a value of 10 shows "10%" for them and "10"
            // for any other type.
            bool isPercent = firstBuffRecord.valueType == Pirates.Managers.BuffMathType.PERCENT
                            || firstBuffRecord.valueType == Pirates.Managers.BuffMathType.MULT_PERCENT;
            this._view.SetFirstText(isPercent ? firstBuffRecord.value + "%" : firstBuffRecord.value.ToString());
            this._view.SetSecondProgressBarValue(0F);
            this._view.SetSeparatorChar(string.Empty);
            this._view.SetSecondText(string.Empty);
        }
    }
}
