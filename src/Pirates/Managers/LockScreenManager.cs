/*
 * Runs a countdown set through SleepTimeout, reducing it by UnscaladeTime on each TICK. The
 * manager stays enabled while time remains; once the time drops below zero it disables itself and,
 * unless the game is in BATTLE, calls DisableLockState.
 */
using Context;
using MVC;
using MVC.Notification;
using Pirates.Types;
using UnityEngine;
using Log = MVC.Log;
using Managers;

namespace Pirates.Managers
{
    public class LockScreenManager : Manager
    {
        [Injection.Inject]
        private GameStateManager _gameStateManager;
        
        private float _remainingTime;

        public bool IsLockedState
        {
            // Reads the screen sleep setting directly, so the result reflects the device setting
            // and not _remainingTime.
            get { return Screen.sleepTimeout == UnityEngine.SleepTimeout.NeverSleep; }
        }

        public float RemainingTime
        {
            get { return _remainingTime; }
        }

        public void SleepTimeout(float time)
        {
            _remainingTime = time;
            EnableLockState();
            Debug.Log("SleepTimeout = " + time);
        }

        public void EnableLockState()
        {
            // For example, SleepTimeout(30) enables the manager, while SleepTimeout(0) or a
            // negative time leaves it disabled.
            Enabled = _remainingTime > 0;
            Debug.Log("EnableLockState");
        }

        public void DisableLockState()
        {
            Log.Info(Channel.UI,"DisableLockState");
        }

        protected override void Initialize()
        {
            TICK += Update;
        }

        private void Update()
        {
            // The test is strictly less than zero, so a value of exactly 0 is reduced once more
            // before the manager stops.
            if (_remainingTime < 0)
            {
                Enabled = false;

                if (_gameStateManager.Current != GameState.BATTLE)
                    DisableLockState();
                
                return;
            }

            _remainingTime = _remainingTime - UnscaladeTime;
        }

        public override void Dispose()
        {
            DisableLockState();
        }
    }
}
