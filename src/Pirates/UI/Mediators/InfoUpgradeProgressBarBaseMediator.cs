/*
 * Base class for progress-bar rows. SetId followed by Mediate sets the title and icon from the
 * same id. SetBuilding overrides or SetBaseBuffs then fill two segments and their texts through
 * _view. Each fill is a ratio to the max level's value: the first segment reflects the current
 * level and the second the next level. Hide raises ON_NEED_REMOVE with this mediator.
 */
using System;
using System.Linq;
using Injection;
using Locations;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public abstract class InfoUpgradeProgressBarBaseMediator
    {
        [Inject]
        protected global::Utilities.ISpriteManager _spriteManager;
        [Inject]
        protected LocalizationManager _localizationManager;
        [Inject]
        protected BuffRecordMap _buffRecordMap;

        /// <summary>
        /// Null until Mediate runs and again after Unmediate. Subclass SetBuilding calls write to
        /// it, so they must happen in between.
        /// </summary>
        protected InfoUpgradeProgressBarBaseView _view;
        private string _progressBarId;

		private readonly OneListener<InfoUpgradeProgressBarBaseMediator> _needRemove = new OneListener<InfoUpgradeProgressBarBaseMediator>();
		public event Action<InfoUpgradeProgressBarBaseMediator> ON_NEED_REMOVE
		{
			add { _needRemove.Add(value); }
			remove { _needRemove.Remove(value); }
		}

        public InfoUpgradeProgressBarBaseView View
        {
            get { return _view; }
        }

        public void SetId(string id)
        {
            _progressBarId = id;
        }

        public virtual void Mediate(InfoUpgradeProgressBarBaseView view)
        {
            _view = view;
            _view.SetProgressBarTitle(_localizationManager.Get(_progressBarId));
            _view.SetProgressBarIcon(_spriteManager.GetSprite(_progressBarId));
        }

        public virtual void Unmediate()
        {
            _view = null;
        }


        public virtual void SetBuilding( LocationBuilding currentBuilding )
        {
        }

        protected void Hide()
        {
			_needRemove.Invoke(this);
        }

        /// <summary>
        /// Uses only the first building buff for each of the current, next and max levels from the
        /// buff record map. When the current or max buff is missing, it returns without touching
        /// the view.
        /// </summary>
        public virtual void SetBaseBuffs(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null)
                return;

            var currLevelBuffs = _buffRecordMap.GetBuffs(GameObjectType.Building, currentBuilding.BuildingId, currentBuilding.Level, false);
            var nextLevelBuffs = _buffRecordMap.GetBuffs(GameObjectType.Building, currentBuilding.BuildingId, currentBuilding.Level + 1, false);
            var maxLevelBuffs = _buffRecordMap.GetBuffs(GameObjectType.Building, currentBuilding.BuildingId, currentBuilding.BuildingInfo.MaxLevel, false);

            var currLevelBuff = currLevelBuffs != null ? currLevelBuffs.FirstOrDefault() : null;
            var nextLevelBuff = nextLevelBuffs != null ? nextLevelBuffs.FirstOrDefault() : null;
            var maxLevelBuff = maxLevelBuffs != null ? maxLevelBuffs.FirstOrDefault() : null;

            if (currLevelBuff == null || maxLevelBuff == null)
            {
                return;
            }

            bool isMax = currentBuilding.Level >= currentBuilding.BuildingInfo.MaxLevel;
            // The current value is divided by the max level's value, so matching signs cancel and
            // negative buffs do not give a negative fill.
            var progressBarValue = currLevelBuff.value / maxLevelBuff.value;
            // PERCENT and MULT_PERCENT buffs get a "%" suffix on both texts.
            bool isPercent = currLevelBuff.valueType == BuffMathType.PERCENT || currLevelBuff.valueType == BuffMathType.MULT_PERCENT;

            _view.SetProgressBarValue(progressBarValue);
            // Absolute values are shown, so a buff of -10 reads "10", or "10%" for a percent type.
            _view.SetFirstText(isPercent ? Math.Abs(currLevelBuff.value) + "%" : Math.Abs(currLevelBuff.value).ToString());

            if (isMax)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                // Below max level with no next-level buff, the second segment, separator and
                // second text are left as they were.
                if (nextLevelBuff == null)
                {
                    return;
                }
                var secondProgressBarValue = nextLevelBuff.value / maxLevelBuff.value;
                // The step is the difference of absolute values, cast to int. For example, current
                // -10 and next -15 show "+" and "5", so reductions still read as gains.
                int diff = (int)(Math.Abs(nextLevelBuff.value) - Math.Abs(currLevelBuff.value));
                _view.SetSecondProgressBarValue(secondProgressBarValue);
                _view.SetSeparatorChar("+");
                _view.SetSecondText(isPercent? diff + "%" : diff.ToString());
            }

        }
    }
}
