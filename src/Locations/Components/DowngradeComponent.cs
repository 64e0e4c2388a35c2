/*
 * Lowers a location building's level and plays a sound chosen by its building type. It also
 * carries the remaining, total and finish times of the downgrade through IRemainingTime.
 */
using Common.Utilities;
using Injection;
using Locations.Battle;
using Pirates.Managers;

namespace Locations.Components
{

    public class DowngradeComponent: LocationBuildingComponent, IRemainingTime
	{

        [Inject]
        AudioManager _audioManager;

		private float _remainingTime;

		public bool IsEffectStarted { get; set; }

		/// <summary>
		/// Every set also calls UpdateView.
		/// </summary>
		public float RemainingTime
		{
			get
			{
				return _remainingTime;
			}

			set
			{
				_remainingTime = value;
				UpdateView();
			}
		}

		public float TotalTime { get; set; }
		public bool CanComplete { get; set; }
		public float FinishTime { get; set; }

		/// <summary>
		/// ObjectId and Level read straight from the location object, so LocationObject must be
		/// set.
		/// </summary>
		public int ObjectId
		{
			get { return LocationObject.Id; }
		}

		/// <summary>
		/// The level never drops below 0, but the sound still plays when the level is already 0.
		/// </summary>
		public void LevelDown()
		{
            if (LocationObject.Level > 0)
            {
				LocationObject.Level--;
            }
            
            PlayLevelDownSound();
        }

		public int Level
		{
			get{ return LocationObject.Level; }
		}

		public override void Dispose()
		{
			Logger.LogError("not implemented");
		}
		
		private void UpdateView()
		{
			Logger.LogError("not implemented");
		}
		private void EffectHandler()
		{
		}

        private void PlayLevelDownSound()
        {
            string soundName = string.Empty;
            // Obstacles, trash, decorations and builder huts each have their own sound name, and
            // every other type falls back to the upgrade-complete sound.
            switch (LocationBuilding.BuildingType)
            {
                case TBuildingType.btObstacle:
                    soundName = "sound_remove_landscape";
                    break;
                case TBuildingType.btTrash:
                    soundName = "sound_remove_chest";
                    break;
                case TBuildingType.btDecoration:
                    soundName = "sound_remove_decor";
                    break;
                case TBuildingType.btBuildersHut:
                    soundName = "sound_minion_complete";
                    break;
                default:
                    soundName = "sound_upgrade_complete";
                    break;
             }

            _audioManager.Play(soundName, AudioClipChannel.Sound, 1, false);
        }
    }
}
