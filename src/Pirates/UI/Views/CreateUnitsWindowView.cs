/*
 * Root view of the unit-creation window, giving access to its state container and its progress bar
 * list. Initialize must run before either is used: it passes the LocalizationManager on to the
 * state container and empties the progress bar collection.
 */
using UnityEngine;
using Pirates.Managers;

namespace Pirates.UI.Views
{
    public class CreateUnitsWindowView : BaseWindowView
    {
        [SerializeField]
        private CreateUnitsStateContainerView _stateContainer;

        [SerializeField]
        private CreateUnitsProgressBarContainerView _progressBarContainer;

        public void Initialize(LocalizationManager _localizationManager)
        {
            _stateContainer.Initialize(_localizationManager);
            _progressBarContainer.Initialize();
        }

        public CreateUnitsStateContainerView StateContainerView
        {
            get { return _stateContainer; }
        }

        public CreateUnitsProgressBarContainerView ProgressBarContainerView
        {
            get { return _progressBarContainer; }
        }
    }
}
