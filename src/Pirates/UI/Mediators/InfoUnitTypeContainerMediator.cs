/*
 * Shows the unit's type (icon and name) and its attack and defense bonus columns. Mediate
 * initializes the view and rebuilds four lookup tables: unit type to localization key, unit type
 * to sprite name, and attack and defense type numbers to keys. SetData takes the type from the
 * unit record and the attack and defense types from the level record. It then fills the view from
 * the tables and from the dependence record map. Localize sets the fixed labels, including three
 * row labels for each column.
 */
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Records.Initialization;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Mediators
{
    public class InfoUnitTypeContainerMediator
    {
        [Injection.Inject]
        private UnitRecordMap _recordMap;
        [Injection.Inject]
        private AttackDefenseDependenceRecordMap _attackDefenseDependenceRecordMap;
        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private global::Utilities.ISpriteManager _spriteManager; 
        
        private InfoUnitTypeContainerView _view;

        /// <summary>
        /// Maps a unit type to the localization key of its name. The keys are numeric strings.
        /// </summary>
        private Dictionary<UnitType, string> _unitTypesLocalizationMap = new Dictionary<UnitType, string>();
        /// <summary>
        /// Maps a unit type to the sprite name used for its type icon.
        /// </summary>
        private Dictionary<UnitType, string> _unitTypesImageMap = new Dictionary<UnitType, string>();
        /// <summary>
        /// Maps attack type numbers 1 to 3 to their label keys.
        /// </summary>
        private Dictionary<int, string> _attackTypesLOcalizationMap = new Dictionary<int, string>();
        /// <summary>
        /// Maps defense type numbers 1 to 3 to their label keys.
        /// </summary>
        private Dictionary<int, string> _defenseTypesLOcalizationMap = new Dictionary<int, string>();

        public InfoUnitTypeContainerMediator()
        { }

        public void Mediate(InfoUnitTypeContainerView view)
        {
            _view = view;
            _view.Initialize();
            // Clearing first lets Mediate run again on the same instance; otherwise Dictionary.Add
            // would throw on the duplicate keys.
            _unitTypesLocalizationMap.Clear();
            _unitTypesLocalizationMap.Add(UnitType.utPirate, "201");
            _unitTypesLocalizationMap.Add(UnitType.utArcher, "202");
            _unitTypesLocalizationMap.Add(UnitType.utBerserker, "205");
            _unitTypesLocalizationMap.Add(UnitType.utGiant, "208");
            _unitTypesLocalizationMap.Add(UnitType.utFatso, "203");
            _unitTypesLocalizationMap.Add(UnitType.utKeeker, "213");

            _unitTypesImageMap.Clear();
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

        public void SetData(UnitRecord unitRecord, UnitLevelRecord unitLevelRecord)
        {
            SetTitleData(unitRecord.type);
            SetAttackValues(unitLevelRecord.attackType);
            SetDefenseValues(unitLevelRecord.defenseType);
        }

        private void SetTitleData(UnitType unitType)
        {
            // Both lookups use the record's type. Only the six types registered in Mediate have
            // entries.
            var imageName = _unitTypesImageMap.GetValue(unitType);
            _view.SetUnitTypeIcon(_spriteManager.GetSprite(imageName));
            var typeLocalization = _unitTypesLocalizationMap.GetValue(unitType);
            _view.SetUnitTypeValue(_localizationManager.Get(typeLocalization));
        }

        private void SetAttackValues(int attackType)
        {
            // Each entry of the dependence array becomes one bonus, and its array index is passed
            // as the row position. For example, three entries produce rows 0, 1 and 2.
            var attackTypeParams = _attackDefenseDependenceRecordMap.GetAttackTypeDependence(attackType);
            for (int i = 0; i < attackTypeParams.Length; i++)
            {
                var attackTypeItem = attackTypeParams[i];
                _view.AddAttackBonus(attackTypeItem.value, i);
            }
        }
        
        private void SetDefenseValues(int defenseType)
        {
            // Same as SetAttackValues, but it uses the defense dependence array and the defense
            // column.
            var defenseTypeParams = _attackDefenseDependenceRecordMap.GetDefenseTypeDependence(defenseType);
            for (int i = 0; i < defenseTypeParams.Length; i++)
            {
                var defenseTypeItem = defenseTypeParams[i];
                _view.AddDefenseBonus(defenseTypeItem.value, i);
            }
        }

        public void Localize()
        {
            _view.SetUnitTypeText(_localizationManager.Get("unit_type"));
            _view.SetLeftColumnTitle(_localizationManager.Get("unit_attack_bonus"));
            _view.SetRightColumnTitle(_localizationManager.Get("unit_defense_bonus"));

            // These row labels are fixed and do not depend on the unit's own attack or defense
            // type.
            _view.SetLeft1ItemLocalization(_localizationManager.Get("attack_type_1"));
            _view.SetLeft2ItemLocalization(_localizationManager.Get("attack_type_2"));
            _view.SetLeft3ItemLocalization(_localizationManager.Get("attack_type_3"));
            
            _view.SetRight1ItemLocalization(_localizationManager.Get("defense_type_1"));
            _view.SetRight2ItemLocalization(_localizationManager.Get("defense_type_2"));
            _view.SetRight3ItemLocalization(_localizationManager.Get("defense_type_3"));
        }
    }
}
