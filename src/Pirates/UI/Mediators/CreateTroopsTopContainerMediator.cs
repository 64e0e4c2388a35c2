/*
 * Fills the header of the unit panel: icon, name and description from the unit's level info, plus
 * a formatted available-unit count. Icon button clicks are forwarded through ICON_CLICK.
 */
using System;
using Injection;
using Pirates.Components;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    public class CreateTroopsTopContainerMediator
    {
        #region Injects
        [Inject]
        private readonly ISpriteManager _spriteManager;

        [Inject]
        private readonly LocalizationManager _localizationManager;

        [Inject]
        private readonly UnitRecordMap _unitRecordMap;
        
        #endregion

        #region Private fieds

        private CreateTroopsTopContainerView _view;
        #endregion

        #region Signals
        private readonly OneListener _onIconClick = new OneListener();
        /// <summary>
        /// Icon button click event
        /// </summary>
        public event Action ICON_CLICK{ add{ _onIconClick.Add (value); } remove{ _onIconClick.Remove (value); } }
        #endregion
        #region Constructors
        
        #endregion
        #region Public methods
        public void Mediate(CreateTroopsTopContainerView view)
        {
            _view = view;
            // The same listener's Invoke is passed here and to RemoveListener in Unmediate, so the
            // two calls refer to one handler.
            _view.IconButtonComponent.onClick.AddListener(_onIconClick.Invoke);
        }

        public void Unmediate()
        {
            _view.IconButtonComponent.onClick.RemoveListener(_onIconClick.Invoke);
            _view = null;
        }

        /// <summary>
        /// Name, description and icon all come from the level entry rather than from the unit
        /// record itself.
        /// </summary>
        public void SetData(int id, int level)
        {
            var unitRecord = _unitRecordMap.GetById(id);
            var unitLevel = unitRecord.GetLevelInfo(level);
            _view.BuildingDescription = _localizationManager.Get(unitLevel.description);
            _view.UnitIcon.SetSprite(_spriteManager.GetSprite(unitLevel.prefabInfo));
            _view.UnitName.text = _localizationManager.Get(unitLevel.name);
        }

        public void SetTotalUnitCountValue(int value)
        {
            // The count is shown through PriceFormat rather than as a raw number.
            _view.UnitCount.text = PriceFormat.Format(value);
        }

        public void Localize()
        {
            _view.UnitCountText.text = _localizationManager.Get(UIText.Available);
        }
        #endregion
    }
}
