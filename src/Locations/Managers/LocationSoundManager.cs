/*
 * Plays building placement sounds when a drag stops, and exposes a drag-stop-unavailable sound. On
 * STOP_DRAG, the clip is chosen from the first dragged building; LocationTouchManager calls
 * PlayStopDragUnavailable when a tap cannot act.
 */
using System.Linq;
using Common.Utilities;
using Injection;
using Pirates.Managers;
using Pirates.Types;

namespace Locations.Managers
{
    public class LocationSoundManager : LocationManager
    {
        [Inject]
        private LocationDragManager _dragManager;

        [Inject]
        private AudioManager _audioManager;

        protected override void Initialize()
        {
            _dragManager.STOP_DRAG += DragManagerStopDragHandler;
        }

        public void PlayStopDragUnavailable()
        {
            _audioManager.Play("sound_drag_stop_not_available", Pirates.Managers.AudioClipChannel.Sound);
        }

        private void DragManagerStopDragHandler(DragBuilding[] obj)
        {
            // Only the first dragged building decides the sound.
            var building = obj.FirstOrDefault().building;
            if (building == null)
            {
                Logger.LogWarningFormat("[WARNING] [LocationSoundManager] DragManagerStopDragHandler, {0} building is NULL",
                    obj);
                return;
            }

            // Decorations share one clip; other buildings append BuildingId, e.g. id 3 gives
            // "sound_building_placed_3".
            if (building.Type == BuildingType.Decoration)
            {
                _audioManager.Play("sound_building_placed_decor", Pirates.Managers.AudioClipChannel.Sound);
            }
            else
            {
                _audioManager.Play("sound_building_placed_" + building.BuildingId, Pirates.Managers.AudioClipChannel.Sound);
            }
        }
    }
}
