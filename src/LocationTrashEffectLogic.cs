using System.Collections.Generic;
using Common.Data;
using Common.Utilities;
using Injection;
using Locations;
using Locations.Components;
using Locations.Managers;
using Locations.Logics;
using Pirates.Types;
using Pirates.Utilities;
using UnityEngine;

/// <summary>
/// Plays the ruby particle burst when debris (Trash) is removed and starts the debris death
/// animation shortly before demolition ends.
/// </summary>
public class LocationTrashEffectLogic : LocationLogic
{
    // менеджер зданий - событие удаления
    [Inject] private LocationBuildingManager _buildingManager;
    // логика сноса
    [Inject] private LocationDowngradeLogic _locationDowngradeLogic;
    // логика эффектов локейшн - подгрузить эффект разрушения
    [Inject] private LocationEffectLogic _locationEffectLogic;
    // список сносимых обломков
    private List<DowngradeComponent> _downGradingTrash;
    // за сколько секунд до конца сноса запускать анимацию
    private float _dieEffectLength = 1.5f;

    //  метод инициализации - подписки на удаление зданий и изменения сноса
    protected override void Initialize()
    {
        // Each subscription is guarded, so a missing dependency disables only its part.
        if (_buildingManager)
            _buildingManager.REMOVE += _buildingManager_REMOVE;
        if (_locationDowngradeLogic)
            _locationDowngradeLogic.CHANGE += LocationDowngradeLogic_CHANGE;
        if (_downGradingTrash == null)
            _downGradingTrash = new List<DowngradeComponent>();
    }
    //  отписка от событий и очистка списка
    public override void Dispose()
    {
        if (_buildingManager)
            _buildingManager.REMOVE -= _buildingManager_REMOVE;
        if (_locationDowngradeLogic)
            _locationDowngradeLogic.CHANGE -= LocationDowngradeLogic_CHANGE;
        if (_downGradingTrash != null)
            _downGradingTrash.Clear();
        LogicTick -= LocationTrashEffectLogic_LogicTick;
    }
    
    // метод на удаление здания
    private void _buildingManager_REMOVE(LocationBuilding obj)
    {
        // проверка
        if (!obj || !_locationEffectLogic)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "building is null");
            return;
        }
        // если это обломки
        if (obj.Type == BuildingType.Trash)
        {
            // загружаем эффект
            var effect = _locationEffectLogic.GetRubyEffect();
            if (!effect)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect is null");
                return;
            }

            // The effect is scheduled to expire after 3 s.
            effect.LifeTime = 3.0f;

            var pos = obj.PositionCenter;
            // Raises the burst 2 units above the building centre so it is not hidden inside the
            // model.
            pos.y += 2;
            effect.transform.position = pos;

            // The particle count matches the reward amount, so the burst reflects what the player
            // receives.
            SetParticlesQuatity(effect, obj);

            // удаляем обьект из списка
            DowngradeComponent downGradingObj = _downGradingTrash.Find(i => i.LocationBuilding == obj);
            _downGradingTrash.Remove(downGradingObj);
            return;
        }
    }

    /// <summary>
    /// метод слушателя- вызываем при изменении в логике сноса (обломки -> заносим в колекцию)
    /// если больше 0 запускаем гейм логик
    /// </summary>
    /// <param name="obj">id объекта</param>
    private void LocationDowngradeLogic_CHANGE(int obj)
    {
        if (_locationDowngradeLogic)
        {
            // проверяем, сносится ли здание
            var downgradeComponent = _locationDowngradeLogic.GetById(obj);
            if (downgradeComponent == null)
                return;
            // Only Trash is tracked; a component with no building passes the check and is added
            // too.
            if (downgradeComponent.LocationBuilding && downgradeComponent.LocationBuilding.Type !=
                BuildingType.Trash)
                return;
            if (_downGradingTrash == null)
                _downGradingTrash = new List<DowngradeComponent>();
            // собираем сносимые обломки
            if (!_downGradingTrash.Contains(downgradeComponent))
                _downGradingTrash.Add(downgradeComponent);
            // Count is never zero after the add, so only the subscribe branch can run.
            if (_downGradingTrash.Count > 0)
            {
                LogicTick += LocationTrashEffectLogic_LogicTick;
            }
            else if (_downGradingTrash.Count == 0)
            {
                LogicTick -= LocationTrashEffectLogic_LogicTick;
            }
        }

    }

    /// <summary>
    /// гейм логик. запускаем если обломки сносятся, но еще не снесены до конца (запускаем анимацию)
    /// </summary>
    private void LocationTrashEffectLogic_LogicTick()
    {
        // Unlike the obstacle logic, this tick stays subscribed while the list is empty.
        if (_downGradingTrash == null || _downGradingTrash.Count == 0)
        {
            return;
        }
        // находим обломки, которые сносятся
        foreach (var item in _downGradingTrash)
        {
            if (!item)
                continue;
            // если обломки еще не снесены, запускаем их анимацию смерти и ставим флаг - не срабатывать повторно
            // считаем это по оставшемуся времени - за 1,5 с до конца сноса запускаем смерть
            if (item.RemainingTime < _dieEffectLength && !item.IsEffectStarted)
            {
                item.IsEffectStarted = true; // для отсечения новых дублей
                if (item.LocationBuilding && item.LocationBuilding.BuildingAnimationComponent)
                    item.LocationBuilding.BuildingAnimationComponent.Die();
            }
        }
    }
    
    private void SetParticlesQuatity(EffectComponent effect, LocationBuilding building)
    {
        if (!effect)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect is null");
            return;
        }

        ParticleSystem particles = effect.GetComponent<ParticleSystem>();
        if (!particles)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "particles is null");
            return;
        }

        ItemCount count = PriceConvertor.GetObstacleRemovingAward(building.BuildingId, building.ObjectId);
        if (count == null)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "item count is null");
            return;
        }

        // maxParticles caps the burst at the award count; for example, an award of 25 gives at
        // most 25 particles.
        particles.maxParticles = count.count;
    }
}
