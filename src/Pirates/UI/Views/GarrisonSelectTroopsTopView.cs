/*
 * Groups the two serialized parts of the troop selection header: the unit edit container and the
 * empty-state container. Each is exposed through a getter so other code can fill or wire it.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Records;
using Utilities;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
    public class GarrisonSelectTroopsTopView : MonoBehaviour
    {
        [SerializeField]
        private GarrisonEditUnitContainer _editUnitContainerl;
        [SerializeField]
        private GarrisonSelectTroopsEmptyContainer _troopsEmptyContainer;

        public void Initialize()
        {
        }

        public GarrisonEditUnitContainer EditContainer
        {
            get
            {
                return _editUnitContainerl;
            }
        }

        public GarrisonSelectTroopsEmptyContainer TroopsEmptyContainer
        {
            get
            {
                return _troopsEmptyContainer;
            }
        }
    }
}
