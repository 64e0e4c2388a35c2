/*
 * Fills the unit type panel. Mediate loads lookup tables from unit type to a localization key and
 * a sprite name. SetData shows the type icon and name from the unit record, and lists attack and
 * defense bonuses from the dependence records for the level's attack and defense types. Localize
 * sets the fixed column and row labels.
 */
using System.Collections.Generic;
using Pirates.Components;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Records.Initialization;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class CreateTroopsTypeUnitsContainerMediator
    {
        #region Injects
        [Injection.Inject]
        private readonly UnitRecordMap _recordMap;
        [Injection.Inject]
        private readonly AttackDefenseDependenceRecordMap _attackDefenseDependenceRecordMap;
        [Injection.Inject]
        private readonly LocalizationManager _localizationManager;
        [Injection.Inject]
        private readonly ISpriteManager _spriteManager;
       
        #endregion
        #region Private fields
        private CreateTroopsTypeUnitsContainerView _view;
        /// <summary>
        /// Unit type to localization key, filled in Mediate.
        /// </summary>
        private Dictionary<UnitType, string> _unitTypesLocalizationMap = new Dictionary<UnitType, string>();
        /// <summary>
        /// Unit type to sprite name, filled in Mediate.
        /// </summary>
        private Dictionary<UnitType, string> _unitTypesImageMap = new Dictionary<UnitType, string>();
        private Dictionary<int, string> _attackTypesLOcalizationMap = new Dictionary<int, string>();
        private Dictionary<int, string> _defenseTypesLOcalizationMap = new Dictionary<int, string>();
        #endregion




        #region Public methods
        public void Mediate(CreateTroopsTypeUnitsContainerView view)
        {
            _view = view;
            _view.Initialize();
            // Each table is cleared before Add, because Dictionary.Add throws on a duplicate key
            // if Mediate runs again.
            _unitTypesLocalizationMap.Clear();
            // These strings are localization keys looked up in SetTitleData.
            _unitTypesLocalizationMap.Add(UnitType.utPirate, "201");
            _unitTypesLocalizationMap.Add(UnitType.utArcher, "202");
            _unitTypesLocalizationMap.Add(UnitType.utBerserker, "205");
            _unitTypesLocalizationMap.Add(UnitType.utGiant, "208");
            _unitTypesLocalizationMap.Add(UnitType.utFatso, "203");
            _unitTypesLocalizationMap.Add(UnitType.utKeeker, "213");

            _unitTypesImageMap.Clear();
            // Sprite names passed to the sprite manager in SetTitleData.
            _unitTypesImageMap.Add(UnitType.utPirate, "type_units_fighters");
            _unitTypesImageMap.Add(UnitType.utArcher, "type_units_shooter");
            _unitTypesImageMap.Add(UnitType.utBerserker, "type_units_berserkers");
            _unitTypesImageMap.Add(UnitType.utGiant, "type_units_destroyers");
            _unitTypesImageMap.Add(UnitType.utFatso, "type_units_fat_men");
            _unitTypesImageMap.Add(UnitType.utKeeker, "type_units_spies");

            _attackTypesLOcalizationMap.Clear();
            _attackTypesLOcalizationMap.Add(1, "attack_type_1");
            _attackTypesLOcalizationMap.Add(2, "attack_type_2");
            _attackTypesLOcalizationMap.Add(3, "attack_type_3");

            _defenseTypesLOcalizationMap.Clear();
            _defenseTypesLOcalizationMap.Add(1, "defense_type_1");
            _defenseTypesLOcalizationMap.Add(2, "defense_type_2");
            _defenseTypesLOcalizationMap.Add(3, "defense_type_3");
        }

        public void Unmediate()
        {
            _view = null;
        }

        /// <summary>
        /// The unit type comes from the unit record, while the attack and defense types come from
        /// the record for the given level.
        /// </summary>
        public void SetData(int unitId, int unitLevel)
        {
            var unitRecord = _recordMap.GetById(unitId);
            var unitLevelRecord = unitRecord.GetLevelInfo(unitLevel);
            SetTitleData(unitRecord.type);
            SetAttackValues(unitLevelRecord.attackType);
            SetDefenseValues(unitLevelRecord.defenseType);
        }

        private void SetTitleData(UnitType unitType)
        {
            // Both lookups are keyed by the unit's type, so the icon and name always describe the
            // same type.
            var unitTypeImageName = _unitTypesImageMap.GetValue(unitType);
            _view.SetUnitTypeIcon(_spriteManager.GetSprite(unitTypeImageName));
            var unitTypeLocalizedText = _unitTypesLocalizationMap.GetValue(unitType);
            _view.SetUnitTypeValue(_localizationManager.Get(unitTypeLocalizedText));
        } 

        private void SetAttackValues(int attackType)
        {
            var dependenceItems = _attackDefenseDependenceRecordMap.GetAttackTypeDependence(attackType);
            // The array index is passed as the row position, so the order of the dependence
            // records decides which row each value fills.
            for (int i = 0; i < dependenceItems.Length; i++)
            {
                var item = dependenceItems[i];
                _view.AddAttackBonus(item.value, i);
            }
        }

        private void SetDefenseValues(int defenseType)
        {
            var dependenceItems = _attackDefenseDependenceRecordMap.GetDefenseTypeDependence(defenseType);
            // Same layout as SetAttackValues, with defense records filling the right column.
            for (int i = 0; i < dependenceItems.Length; i++)
            {
                var item = dependenceItems[i];
                _view.AddDefenseBonus(item.value, i);
            }
        }

        /// <summary>
        /// Labels for the three attack rows and three defense rows match the positions filled by
        /// SetAttackValues and SetDefenseValues.
        /// </summary>
        public void Localize()
        {
            _view.SetUnitTypeText(_localizationManager.Get("unit_type"));
            _view.SetLeftColumnTitle(_localizationManager.Get("unit_attack_bonus"));
            _view.SetRightColumnTitle(_localizationManager.Get("unit_defense_bonus"));
            _view.SetLeft1ItemLocalization(_localizationManager.Get("attack_type_1"));
            _view.SetLeft2ItemLocalization(_localizationManager.Get("attack_type_2"));
            _view.SetLeft3ItemLocalization(_localizationManager.Get("attack_type_3"));
            _view.SetRight1ItemLocalization(_localizationManager.Get("defense_type_1"));
            _view.SetRight2ItemLocalization(_localizationManager.Get("defense_type_2"));
            _view.SetRight3ItemLocalization(_localizationManager.Get("defense_type_3"));
        }
        #endregion
    }
}
