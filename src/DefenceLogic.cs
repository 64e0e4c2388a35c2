using Locations;
using Locations.Components;
using Locations.Managers;
using Locations.Logics;
using UnityEngine;
using Pirates.Types;
using Common.Data;
using Injection;

/// <summary>
/// Points each recommendation defence building's cannon along its view's axis offset when the
/// building is added.
/// </summary>
public class DefenceLogic : LocationLogic
{
    [Inject]
    private LocationBuildingManager buildingManager;

    [Inject]
    private Location _currentLocation;

    //  освобождение
    public override void Dispose()
    {
        // Base cleanup runs first, then the ADD handler is removed.
        base.Dispose();
        if (buildingManager != null)
        {
            buildingManager.ADD -= BuildingManagerOnAdd;
        }
    }
    //  инициализация
    protected override void Initialize()
    {
        if (buildingManager != null)
        {
            buildingManager.ADD += BuildingManagerOnAdd;
        }
    }
    //  событие - добавление объекта
    private void BuildingManagerOnAdd(LocationBuilding locationBuilding)
    {
        if (!locationBuilding)
            return;

        // если это здание обороны типа рекомендации - настраиваем пушку
        if (locationBuilding.Type == (ParentType) BuildingType.Defence &&
            locationBuilding.BuildingId == (int) DefenceBuildingType.Recommendation)
        {
            // получаем компонент для пушки
            var cannonComponent = locationBuilding.GetOrAddComponent<CannonComponent>();
            // Without a view, the cannon keeps its current angle.
            if (cannonComponent == null)
                return;
            // получаем вью и смотрим его смещение по оси. эксперимент показал, что это - правильная информация по направлению пушек
            cannonComponent.CannonAngle = locationBuilding.LocationObjecView
                ? locationBuilding.LocationObjecView.AxisOffset
                : cannonComponent.CannonAngle;
        }
    }
}
