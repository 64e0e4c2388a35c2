/*
 * Drives the peace treaty warning window. Mediate subscribes to the view's APPLY and CANCEL
 * events. ShowStart fills the localized texts and starts a loop that refreshes the remaining
 * shield time every half second, and the loop goes back once the shield has run out. Closing or
 * unmediating stops the loop. Apply closes the window and then runs the data's apply callback;
 * cancel goes back and then runs the cancel callback.
 */
using System.Collections;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Utilities;
using Tasks;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class MapPeaceTreatyWindowMediator :
        BaseWindowMediator<MapPeaceTreatyWindowView>
    {
        [Inject]
        LocalizationManager _localizationManager;

        [Inject]
        ShieldManager _shieldManager;

        [Inject]
        TimeFormat _timeFormat;

        [Inject]
        ITaskScheduler _taskScheduler;

        /// <summary>
        /// The running refresh loop, or null when none is running; StartTick and StopTick keep at
        /// most one alive.
        /// </summary>
        ITask _tickTask;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.APPLY += TargetOnApply;
            Target.CANCEL += TargetOnCancel;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            StopTick();
            Target.APPLY -= TargetOnApply;
            Target.CANCEL -= TargetOnCancel;
        }

        /// <summary>
        /// Null when the window was mediated with data of another type, in which case the button
        /// handlers would fail when binding the callback.
        /// </summary>
        public new MapPeaceTreatyWindowData Data
        {
            get { return base.Data as MapPeaceTreatyWindowData; }
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.ApplyLabel = _localizationManager.Get(UIText.OK);
            Target.CancelLabel = _localizationManager.Get(UIText.NO);
            
            Target.TitleLabel = _localizationManager.Get("warning");
            Target.SubTitle = _localizationManager.Get(UIText.ATTACK_UNDER_SHIELD_1);
            Target.Description = _localizationManager.Get(UIText.ATTACK_UNDER_SHIELD);
            Target.TimeTitle = _localizationManager.Get(UIText.SHIELD_ACTIVE_TIME);

            StartTick();
        }

        protected override void OnIntentClose()
        {
            StopTick();
            base.OnIntentClose();
        }

        /// <summary>
        /// Any shield time at or below zero makes the window go back on its own; otherwise the
        /// remaining time is shown.
        /// </summary>
        void OnShieldUpdate()
        {
            if (_shieldManager.ShieldTime <= 0)
            {
                Back();
            }
            else
            {
				Target.Time = _timeFormat.BuildFormat(_shieldManager.ShieldTime, false, true, true, true, true);
            }
        }
        
        /// <summary>
        /// Never ends by itself; it stops only when StopTick aborts the task. The first update runs
        /// at once, before the first 0.5-second wait.
        /// </summary>
        IEnumerator OnTick()
        {
            while (true)
            {
                OnShieldUpdate();
                yield return new TaskWait(0.5f);
            }
        }

        void StartTick()
        {
            // Stopping any earlier task first keeps a repeated ShowStart from leaving two loops
            // updating the same view.
            StopTick();
            _tickTask = _taskScheduler.Execute(OnTick(), TaskThreadExecute.Main);
        }

        void StopTick()
        {
            if (_tickTask != null)
            {
                _tickTask.Abort();
                _tickTask = null;
            }
        }
        
        void TargetOnCancel()
        {
            // The delegate is bound before Back runs, so the callback is taken from Data as it
            // stood when the button was pressed, and it runs only after the window has started
            // going back.
            var handler = new System.Action(Data.Cancenl);
            Back();
            handler();
        }

        void TargetOnApply()
        {
            var handler = new System.Action(Data.Apply);
            Close(false);
            handler();
        }

    }
    
}
