/*
 * Switches the music track to match the game state. Each state change picks the track for the new
 * state. Unmuting music replays the track for the current state. When the preloader completes, the
 * music channel is stopped and the main theme is started.
 */
using Common;
using Injection;

using MVC;

using Pirates.Types;

using UnityEngine;


namespace Pirates.Managers {
    public class StateMusicManager : global::Managers.Manager {

        #region Dependencies

        [Inject]
        private GameStateManager _gameStateManager;

        [Inject]
        private AudioManager _audioManager;

        [Inject]
        private PreloaderTrackerManager _preloaderTrackerManager;

        [Inject]
        private SettingsManager _settingsManager;

        #endregion

        protected override void Initialize () {
            _gameStateManager.CHANGE += SelectLocationHandler;
            _audioManager.MUTE_MUSIC_CHANGE += MuteMusicHandler;
            _preloaderTrackerManager.COMPLETED += PreloaderTrackerManagerOnCompleted;

        }

        public override void Dispose () {
            _gameStateManager.CHANGE -= SelectLocationHandler;
            _audioManager.MUTE_MUSIC_CHANGE -= MuteMusicHandler;
            _preloaderTrackerManager.COMPLETED -= PreloaderTrackerManagerOnCompleted;
        }

        private void PreloaderTrackerManagerOnCompleted () {
            _audioManager.Stop(AudioClipChannel.Music);
            // The music channel is stopped before the main theme is requested.
            _audioManager.Play("music_main", AudioClipChannel.Music, 1, true);
        }

        private void MuteMusicHandler (bool isMuted) {
            if (!isMuted) {
                // Null is passed as the previous state; the handler reads only the current one.
                SelectLocationHandler(null, _gameStateManager.Current);
            }
        }

        /// <summary>
        /// States not listed leave the current music unchanged. ENEMY_SCOUT reuses the battle
        /// track.
        /// </summary>
        private void SelectLocationHandler(State previous, State current) {
           
            // The player base gets the main theme only after the preloader has finished. Before
            // that, PreloaderTrackerManagerOnCompleted starts it.
            if (current.Value == GameState.PLAYER_BASE && _preloaderTrackerManager.Completed) {
                _audioManager.Play("music_main", AudioClipChannel.Music, 1, true);
            } else if (current.Value == GameState.BATTLE_DEFENSE) {
                _audioManager.Play("music_defense", AudioClipChannel.Music, 1, true);
            } else if (current.Value == GameState.BATTLE) {
                _audioManager.Play("music_battle", AudioClipChannel.Music, 1, true);
            } else if (current.Value == GameState.ENEMY_BATTLE_SCOUT) {
                _audioManager.Play("music_scout", AudioClipChannel.Music, 1, true);
            } else if (current.Value == GameState.ENEMY_SCOUT) {
                _audioManager.Play("music_battle", AudioClipChannel.Music, 1, true);
            } else if (current.Value == GameState.MAP_ARCHIPELAGO) {
                _audioManager.Play("music_map", AudioClipChannel.Music, 1, true);
            }
        }
    }
}
