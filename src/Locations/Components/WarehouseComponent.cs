/*
 * Reports a resource warehouse's stored amount against the capacity of the building's current
 * level.
 */
using Locations.Logics;

namespace Locations.Components
{
    public class WarehouseComponent : LocationBuildingComponent, IWarehouse
    {
        public WarehouseComponent()
        {
            _capacity = 0f;
        }

        public int ResourceId
        {
            get
            {
                return LocationBuilding.BuildingInfo.resourceId;
            }
        }

        private float _capacity;
        public float Capacity
        {
            get
            {
                return _capacity;
            }
            set
            {
                // Only a change of the whole-number part triggers UpdateBubble: 12.3 to 12.8 does
                // not, but 12.8 to 13.1 does.
                if ((int)_capacity != (int)value)
                {
                    UpdateBubble();
                }
                _capacity = value;
            }
        }

        public int Total
        {
            get
            {
                return LocationBuilding.BuildingLevelInfo.capacity;
            }
        }

        public float Percent
        {
            get
            {
                // Example: 250 stored in a building with capacity 1000 gives 0.25.
                return _capacity / Total;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _capacity = 0f;
        }

        private void UpdateBubble()
        {
        }
    }
}
