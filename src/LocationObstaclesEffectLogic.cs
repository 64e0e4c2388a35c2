using System.Collections.Generic;
using Common.Utilities;
using Injection;
using Locations;
using Locations.Components;
using Locations.Managers;
using Locations.Logics;
using Pirates.Types;
using UnityEngine;

/// <summary>
/// Tracks obstacles (Landscape buildings) being demolished, starts their death effect shortly
/// before demolition ends, and toggles an extra decoration element on every remaining obstacle once
/// enough are gone.
/// </summary>
public class LocationObstaclesEffectLogic : LocationLogic
{
    //  снос препятствий
    [Inject] private LocationDowngradeLogic _locationDowngradeLogic;
    // менеджер зданий
    [Inject] private LocationBuildingManager _locationBuildingManager;
    // батл логик - обновление эффектов после загрузки боя
    [Inject] private LocationBattleLogic _battleLogic;
    // коллекция сносимых препятствий
    private List<DowngradeComponent> _downGradingObstacles;
    // за сколько секунд до конца сноса запускать эффект
    private float _dieEffectLength = 3.0f;

    /// <summary>
    /// Each subscription is guarded, so a missing injected dependency just leaves that feature
    /// inactive.
    /// </summary>
    protected override void Initialize()
    {
        // подписки на события - снос препятствий, удаление зданий, инициализация коллекции и событие о подгрузке локации
        if (_locationDowngradeLogic)
            _locationDowngradeLogic.CHANGE += LocationDowngradeLogic_CHANGE;
        if (_locationBuildingManager)
            _locationBuildingManager.REMOVE += HandleREMOVE;
        // The list may already exist if CHANGE fired before Initialize, so it is created only when
        // still null.
        if (_downGradingObstacles == null)
            _downGradingObstacles = new List<DowngradeComponent>();

        if (Location)
            Location.Loaded += Location_Loaded;
        if (_battleLogic)
            _battleLogic.Loaded += BattleLogic_Loaded;
    }
    // освобождение
    public override void Dispose()
    {
        // Every event subscription made in Initialize is removed here.
        if (_locationDowngradeLogic)
            _locationDowngradeLogic.CHANGE -= LocationDowngradeLogic_CHANGE;
        if (_downGradingObstacles != null)
            _downGradingObstacles.Clear();
        if (_locationBuildingManager)
            _locationBuildingManager.REMOVE -= HandleREMOVE;

        if (Location)
            Location.Loaded -= Location_Loaded;
        if (_battleLogic)
            _battleLogic.Loaded -= BattleLogic_Loaded;
        LogicTick -= LocationTrashEffectLogic_LogicTick;
    }

    // метод на изменение в логике сноса
    private void LocationDowngradeLogic_CHANGE(int obj)
    {
        // Components whose building is not Landscape are ignored; one with no building at all is
        // still added.
        if (!_locationDowngradeLogic)
            return;
        // записываем сносимый объект в коллекцию, но только если это препятствие
        var downgradeComponent = _locationDowngradeLogic.GetById(obj);
        if (downgradeComponent == null)
            return;
        if (downgradeComponent.LocationBuilding &&
            downgradeComponent.LocationBuilding.Type != BuildingType.Landscape)
            return;
        if (_downGradingObstacles == null)
            _downGradingObstacles = new List<DowngradeComponent>();
        // Contains keeps repeated CHANGE events for the same id from adding duplicates, so each
        // obstacle's effect fires once.
        if (!_downGradingObstacles.Contains(downgradeComponent))
            _downGradingObstacles.Add(downgradeComponent);
        // если количество сносимых препятствий не нуль запускаем гейм логик
        if (_downGradingObstacles.Count > 0)
        {
            // Count is always above zero after the add, so this line always runs; repeated
            // subscription is left to the LogicTick event's own behaviour.
            LogicTick += LocationTrashEffectLogic_LogicTick;
            return;
        }
        LogicTick -= LocationTrashEffectLogic_LogicTick;
    }
    /// <summary>
    /// метод гейм логика. отвечает за проверку:
    /// каким препятствиям пора запускать эффект разрушения
    /// </summary>
    private void LocationTrashEffectLogic_LogicTick()
    {
        // если колекция нул или 0 - выключаем гейм логик лисенер
        if (_downGradingObstacles == null || _downGradingObstacles.Count == 0)
        {
            // The tick unsubscribes itself once nothing is tracked, so an idle location costs
            // nothing per frame.
            LogicTick -= LocationTrashEffectLogic_LogicTick;
            return;
        }
        // находим препятствия, которые уже сносятся, но еще не снесены
        foreach (var item in _downGradingObstacles)
        {
            if (!item)
                continue;
            // With a 3 s window, an obstacle with 2.5 s left starts dying, but one with 3.5 s left
            // waits for a later tick.
            if (item.RemainingTime < _dieEffectLength && !item.IsEffectStarted)
            {
                // The flag is set before Die so the effect starts at most once per component, even
                // if Die fails.
                item.IsEffectStarted = true; // чтобы не дублировалось - флаг
                // запускаем эффект смерти в здании препятствия
                if (item.LocationBuilding && item.LocationBuilding.EffectComponent)
                    // да - включаем эффект смерти
                    item.LocationBuilding.EffectComponent.Die();
            }
        }
    }
    
    //  метод на удаление в менеджере зданий
    private void HandleREMOVE(LocationBuilding obj)
    {
        if (!obj)
            return;
        // The first check already handles null, so only the type test matters here.
        if (obj && obj.Type != BuildingType.Landscape)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "not obstacles");
            return; // не препятствие - не действуем
        }
        if (obj.EffectComponent)
            obj.EffectComponent.Die();
        // Removing an obstacle changes the count, so every remaining obstacle's decoration is
        // recomputed.
        ObstacleRemoveHandler();
    }
    /// <summary>
    /// Основной метод - эффекты препятствий. в зависимости от числа оставшихся препятствий
    /// для каждого препятствия включается/выключается дополнительный элемент
    /// </summary>
    private void ObstacleRemoveHandler()
    {
        if (!_locationBuildingManager)
            return;
        // If no obstacles remain, nothing is updated.
        var buildings = _locationBuildingManager.GetByType(BuildingType.Landscape);
        if (buildings == null || buildings.Count == 0)
            return;
        // меняем эффекты для всех препятствий. если вью не создано - запускаем действия при получении вью
        // а если создано - просто обновляем
        foreach (var item in buildings)
        {
            if (item == null)
                continue;
            if (item.LocationObjecView == null)
            {
                // The view does not exist yet, so the update waits until VIEW_UPDATED fires;
                // Item_VIEW_UPDATED then unsubscribes.
                item.VIEW_UPDATED += Item_VIEW_UPDATED;
                continue;
            }
            if (item.EffectComponent != null)
            {
                var decorEffect = item.EffectComponent as DecorationEffectComponent;
                if (decorEffect)
                    decorEffect.ShowAdditionalElement(IsNeedToShowAdditionElementObstacles);
            }
        }
    }

    /// <summary>
    /// действие на получение вью для обьекта
    /// </summary>
    /// <param name="obj"> обьект, для которого сработало событие</param>
    private void Item_VIEW_UPDATED(LocationObject obj)
    {
        if (!obj)
            return;
        // запуск эффекта показа/убирания дополнительного объекта
        var locationBuilding = obj as LocationBuilding;
        if (!locationBuilding)
            return;
        if (locationBuilding.EffectComponent != null)
        {
            var decorEffect = locationBuilding.EffectComponent as DecorationEffectComponent;
            if (decorEffect)
                decorEffect.ShowAdditionalElement(IsNeedToShowAdditionElementObstacles);
        }
        // удаляем событие - обязательно
        locationBuilding.VIEW_UPDATED -= Item_VIEW_UPDATED;
    }

    /// <summary>
    /// проверка - показывать дополнительный элемент?
    /// </summary>
    private bool IsNeedToShowAdditionElementObstacles
    {
        // Assumes _locationBuildingManager is set; callers check it first.
        get
        {
            var buildings = _locationBuildingManager.GetByType(BuildingType.Landscape);
            var obstacleCount = buildings == null ? 0 : buildings.Count;

            // With 9 as the base, the element shows once fewer than 7 obstacles remain. For
            // example, 6 left gives 3 > 2, which is true, and 7 left gives 2, which is false.
            var leftObstacle = 9 - obstacleCount;
            return leftObstacle > 2;
        }
    }

    //  метод события - локейшн подгружен
    private void Location_Loaded(Location obj)
    {
        if (!obj)
            return;
        // The manager is re-read from the loaded location, replacing the injected instance for
        // later calls.
        _locationBuildingManager = obj.Get<LocationBuildingManager>();
        ObstacleRemoveHandler();
    }

    //  метод события  - батл логик загружен
    private void BattleLogic_Loaded()
    {
        // Reapplies decorations after a battle loads, since those obstacle views are new.
        ObstacleRemoveHandler();
    }
}
