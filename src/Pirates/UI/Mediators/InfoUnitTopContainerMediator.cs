/*
 * Fills the header of the unit info window: icon, name, description and available unit count.
 * Mediate only stores the view, and SetData, SetTotalUnitCountValue and Localize write into that
 * view, so they need Mediate to have run first.
 */
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class InfoUnitTopContainerMediator
    {
        [Injection.Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        [Injection.Inject]
        private LocalizationManager _localizationManager;
        [Injection.Inject]
        private UnitRecordMap _unitRecordMap;

        private InfoUnitTopContainerView _view;

        public InfoUnitTopContainerMediator()
        { }

        public void Mediate(InfoUnitTopContainerView view)
        {
            _view = view;
        }

        public void Unmediate()
        {
            _view = null;
        }

        public void SetData(UnitLevelRecord levelRecord)
        {
            // The level record's description and name are used as localization keys. The icon
            // comes from the sprite named by prefabInfo and is applied through AsyncImageUtils.
            _view.BuildingDescription = _localizationManager.Get(levelRecord.description);
            AsyncImageUtils.SetSprite(_view.UnitIcon, _spriteManager.GetSprite(levelRecord.prefabInfo));
            _view.UnitName.text = _localizationManager.Get(levelRecord.name);
        }

        public void SetTotalUnitCountValue(int value)
        {
            // The count goes through PriceFormat.Format rather than a plain ToString.
            _view.UnitCount.text = PriceFormat.Format(value);
        }
        
        public void Localize()
        {
            _view.UnitCountText.text = _localizationManager.Get(UIText.Available);
        }
    }
}
