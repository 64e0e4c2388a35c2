/*
 * Ends the tutorial battle synchronously: it closes all windows, disposes the current location,
 * then loads the player's own location and reports completion by returning true.
 */
using Injection;
using JetBrains.Annotations;
using Locations;
using Pirates.Managers;

namespace Pirates.Tutorial
{
    public sealed class CloseBattleAction:TutorialAction
    {
        [Inject]
        [UsedImplicitly]
        private LocationModel _locationModel;

        [Inject]
        [UsedImplicitly]
        private IWindowsManager _windowsManager;

        public override bool Do()
        {
            _windowsManager.CloseAll();
            _locationModel.DisposeLocation(_locationModel.Current);
            _locationModel.LoadSelfLoacation(true);
            return true;
        }
    }
}
