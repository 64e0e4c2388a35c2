/*
 * Holds a building's upgrade timer, the dust effect shown during construction, and the level-up
 * step at the end. Setting RemainingTime calls UpdateView, which creates the dust effect once,
 * places it at the view's origin and gives it a lifetime equal to the remaining time.
 * AddSmokeEffect repeats that attempt and logs when no effect is available. Dispose ends the
 * effect by setting its lifetime to 0 and drops the reference.
 */
using Locations.Context;
using Common.Data;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Types;

namespace Locations.Components
{
    public class UpgradeComponent : LocationBuildingComponent,
        IRemainingTime,
        IResearchPause
    {
        [Injection.Inject]
        private AudioManager _audioManager = null;

        [Injection.Inject]
        private LocationEffectLogic _locationEffectLogic = null;

        private EffectComponent _buildingDust;

        private float _remainingTime;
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

        public bool UpgradeOnPause
        {
            get;
            set;
        }

        public float TotalTime
        {
            get;
            set;
        }
        
        public bool CanComplete
        {
            get
            {
                // Example: a free-finish threshold of 300 with 240 remaining makes the upgrade
                // completable.
                return _finishFreeTime >= _remainingTime;
            }
        }

        public float FinishTime
        {
            get;
            set;
        }

        public int ObjectId
        {
            get
            {
                return LocationObject.Id;
            }
        }

        public int Id
        {
            get
            {
                return LocationBuilding.BuildingId;
            }
        }

        private float _finishFreeTime;
        public void SetFinishFreeTime(float time)
        {
            _finishFreeTime = time;
        }

        public void LevelUp()
        {
            // The level is raised before the sound is chosen, so PlayLevelUpSound sees the new
            // level.
            LocationObject.Level++;
            PlayLevelUpSound();
            LocationBuilding.AddLevelUpEffect();

        }

        public int Level
        {
            get
            {
                return LocationObject.Level;
            }
        }

        public override void Dispose()
        {
            if (_buildingDust)
            {
                _buildingDust.LifeTime = 0;
                _buildingDust = null;
            }
            _remainingTime = 0;
            _finishFreeTime = 0;
        }

        public void UpdateView()
        {
            // This only runs while no dust effect exists, so later RemainingTime changes do not
            // update the lifetime of an effect already created.
            if (LocationBuilding && LocationBuilding.LocationObjecView && !_buildingDust && _locationEffectLogic)
            {
                _buildingDust = _locationEffectLogic.GetDustEffect();
                if (_buildingDust)
                {
                    _buildingDust.transform.parent = LocationBuilding.LocationObjecView.transform;
                    _buildingDust.transform.localPosition = UnityEngine.Vector3.zero;
                    _buildingDust.LifeTime = RemainingTime;
                }
            }
            // Returns at once when the step above created the effect; otherwise it retries and
            // logs a missing effect.
            AddSmokeEffect();
        }

        private void PlayLevelUpSound()
        {
            // A new level of 0 picks the construction-complete sound; any other level picks the
            // upgrade sound.
            if (LocationObject.Level == 0)
            {
                _audioManager.PlaySingle("sound_building_complete", AudioClipChannel.Sound);
                return;
            }
            _audioManager.PlaySingle("sound_upgrade_complete", AudioClipChannel.Sound);
        }

        private void AddSmokeEffect()
        {
            if (!LocationBuilding || !LocationBuilding.LocationObjecView || _buildingDust || !_locationEffectLogic)
            {
                return;
            }

            _buildingDust = _locationEffectLogic.GetDustEffect();
            if (!_buildingDust)
            {
                Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "dust effect is null");
                return;
            }
            _buildingDust.transform.parent = LocationBuilding.LocationObjecView.transform;
            _buildingDust.transform.localPosition = UnityEngine.Vector3.zero;
            _buildingDust.LifeTime = RemainingTime;
        }
    }
}
