/*
 * Tracks the shield timer, the time counted since the tutorial, and item cooldowns, all measured
 * against TimeManager.unscaledTime. ShieldTime stores an absolute finish time, so the remaining
 * time counts down by itself. Setting ShieldTime raises OnChange, and also DisabledShield when it
 * is set to zero. RemoveShieldOnAttack compares the player level and the tutorial time with two
 * design values. Cooldowns arrive through UpdateData and are looked up by item id.
 */
using System;
using System.Collections.Generic;
using Pirates.Records;
using UnityEngine;
using Injection;
using Net.Summary.Shield;
using Locations.Logics;
using Common.Utilities;
using Records.Initialization;
using Logger = Common.Utilities.Logger;


namespace Pirates.Managers {
    public class ShieldManager : global::Managers.Manager {
        #region Private Fields & Properties
        
        private CooldownSummary[] _cooldownList;

        /// <summary>
        /// The absolute moment on the unscaledTime clock at which the shield ends.
        /// </summary>
        private float _finishTime;
        private readonly OneListener _change = new OneListener();

        /// <summary>
        /// The value given when the tutorial finish time was set; _started holds the clock reading
        /// at that moment.
        /// </summary>
        private float _tutorialFinishTime;
        private readonly OneListener _disabledShield = new OneListener();

        private float _started;
       
        #endregion

        #region Dependencies

        [Inject]
        private DesignData _designData;

        [Inject]
        private PlayerProfile _playerProfile;
        
        #endregion


        #region Public Fields & Properties

        public event Action OnChange {
            add {
                _change.Add(value);
            }
            remove {
                _change.Remove(value);
            }
        }

        public event Action DisabledShield {
            add {
                _disabledShield.Add(value);
            }
            remove {
                _disabledShield.Remove(value);
            }
        }

        public float TutorialFinishTime {
            // The value grows with time: if it is set to 100 and read 30 later, the result is 130.
            // It is never below 0.
            get { return Mathf.Max(0f, _tutorialFinishTime + (TimeManager.unscaledTime - _started)); }
            set {
                _tutorialFinishTime = value;
                _started = TimeManager.unscaledTime;
            }
        }

        public bool RemoveShieldOnAttack {
            get {
                var lvl = _playerProfile.PlayerInfo.Level;

                var maxLvlRecord = _designData.DesignationRecordMap.GetDesignationById("max_user_level_dont_update_first_shiled");
                var startShieldTimeRecord = _designData.DesignationRecordMap.GetDesignationById("start_shield_time");

                int maxLvl = 0, shieldTime = 0;
                // A missing record, a null value or a non-numeric value counts as 0.
                var maxLvlParsed = maxLvlRecord != null && maxLvlRecord.value !=null && int.TryParse(maxLvlRecord.value, out maxLvl);
                var shieldParsed = startShieldTimeRecord != null && startShieldTimeRecord.value != null && int.TryParse(startShieldTimeRecord.value, out shieldTime);
                
                var maxLvlValue = (maxLvlParsed) ? maxLvl : 0;
                var shieldValue = (shieldParsed) ? shieldTime : 0;

                // The start shield time is read as days and converted to seconds; for example, 3
                // becomes 259200.
                shieldValue = (int)TimeSpan.FromDays(shieldValue).TotalSeconds;

                // True once the level is above the design limit or enough time has passed. With
                // both design values missing, it is always true, because TutorialFinishTime is
                // never negative.
                return (lvl > maxLvlValue) || (TutorialFinishTime >= shieldValue);
            }
        }

        public float ShieldTime {
            // The remaining time, clamped to 0 once the finish moment has passed.
            get { return Mathf.Max(0f, _finishTime-TimeManager.unscaledTime); }
            set {
                _finishTime = TimeManager.unscaledTime + value;
                
                // DisabledShield fires only when exactly 0 is assigned, and always before
                // OnChange.
                if (value == 0f) {
                    _disabledShield.Invoke();
                }

                _change.Invoke();
            }
        }
        #endregion

        private readonly List<ItemRecord> _shields = new List<ItemRecord>();
        #region Public Methods
        /// <summary>
        /// Returns the first shield whose id matches, or null when none matches.
        /// </summary>
        public ItemRecord GetShieldById (int shieldId) {
            foreach (var shield in _shields) {
                if (shield.id == shieldId) {
                    return shield;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the cooldown of the first matching entry as received, or 0 when nothing matches
        /// or no list has arrived yet.
        /// </summary>
        public int GetCooldownById(int shieldId) {
            var countdown=0;
            if (_cooldownList != null) {
                foreach (var data in _cooldownList) {
                    if (data.itemId == shieldId) {
                        countdown = data.cooldown;
                        return countdown;
                    }
                }
            }
            return countdown;
        }
        #endregion


        #region Global Methods
        public void UpdateData(CooldownListSummary data) {
            // A null summary or item array is logged and ignored, and the previous list stays.
            if (data == null || data.items == null) {
                Logger.LogWarning("WARNING: ShieldManager update failed. Incorrect data.");
                return;
            }

            _cooldownList = data.items;

            // Stamps each entry with the client clock reading at the time it arrived.
            foreach (var cd in _cooldownList) {
                cd.clientTime = TimeManager.unscaledTime;
            }
        }
        #endregion

        #region Constructor & Dispose
		protected override void Initialize () {}

		public override void Dispose () {}
        #endregion
    }
}
