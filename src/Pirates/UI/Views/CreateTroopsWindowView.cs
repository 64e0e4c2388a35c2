/*
 * Root view of the troop-creation window. It holds four serialized sub-views (top, conditional,
 * unit-type and upgrade-parameters) and exposes each through a read-only property so they can be
 * driven separately.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
    public class CreateTroopsWindowView : BaseWindowView
    {
        [SerializeField]
        private CreateTroopsTopContainerView _topContainerView;
        [SerializeField]
        private CreateTroopsConditionalContainerView _conditionalContainerView;
        [SerializeField]
        private CreateTroopsTypeUnitsContainerView _typeUnitsContainerView;
        [SerializeField]
        private InfoUpgradeParametersContainerView _parametersContainerView;

        public CreateTroopsTopContainerView TopContainerView
        {
            get { return _topContainerView; }
        }

        public CreateTroopsConditionalContainerView ConditionalContainerView
        {
            get { return _conditionalContainerView; }
        }

        public CreateTroopsTypeUnitsContainerView TypeUnitsContainerView
        {
            get { return _typeUnitsContainerView; }
        }

        /// <summary>
        /// Returns _parametersContainerView under this property name.
        /// </summary>
        public InfoUpgradeParametersContainerView ParametersCintainerView
        {
            get { return _parametersContainerView; }
        }
    }
}
