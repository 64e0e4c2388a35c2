/*
 * Unity window view holding references to the four sub-panel views assigned in the inspector. The
 * window mediator passes each one to its matching sub-mediator in Mediate, so all four need to be
 * assigned.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
    public class InfoUnitWindowView : BaseWindowView
    {
        [SerializeField]
        private InfoUnitTopContainerView _topContainerView;
        [SerializeField]
        private InfoUnitTypeContainerView _typeUnitsContainerView;
        [SerializeField]
        private InfoUnitCharacteristicsContainerView _parametersContainerView;
        [SerializeField] 
        private InfoUnitRemoveTroopsContainerView _removeTroopsContainerView;

        public InfoUnitTopContainerView TopContainerView { get { return _topContainerView; } }
        public InfoUnitTypeContainerView TypeUnitsContainerView { get { return _typeUnitsContainerView; } }
        public InfoUnitCharacteristicsContainerView ParametersContainerView { get { return _parametersContainerView; } }
        public InfoUnitRemoveTroopsContainerView RemovetroopsContainerView { get { return _removeTroopsContainerView; } }
    }
}
