/*
 * Keeps a "not enough energy" window up to date while it is shown. On show it fills the labels,
 * then polls on the main thread every 0.1 seconds to display the energy still missing for an NPC
 * attack and the time needed to regenerate it. When the hero's energy reaches the price, the
 * window goes back on its own. The shop button closes the window and queues an action that opens
 * the energy shop. The polling task is aborted on close, on unmediate and before each restart, so
 * at most one loop runs.
 */
using System;
using System.Collections;
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Views;
using Pirates.Utilities;
using Tasks;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class MapNotEnoughEnergyWindowMediator : BaseWindowMediator<MapNotEnoughEnergyWindowView>
    {
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ActionManager _actionManager;
        [Inject]
        private HeroManager _heroManager;
        [Inject]
        private Map.MapUserNpcManager _mapUserNpcManager;
        [Inject]
        private Map.MapEnergyManager _mapEnergyManager;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private ITaskScheduler _taskScheduler;

        /// <summary>
        /// Handle of the polling task; null when no loop is running.
        /// </summary>
        private ITask _update;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.OPEN_SHOP += TargetOnOpenShop;
        }

        public override void UnMediate()
        {
            StopUpdate();

            Target.OPEN_SHOP -= TargetOnOpenShop;
            
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localizationManager.Get(UIText.NOT_ENOUGH_ENERGY_UP);
            Target.EnergyTitle = _localizationManager.Get(UIText.NOT_ENOUGH_ENERGY_1);
            Target.TimeTitle = _localizationManager.Get(UIText.NOT_ENOUGH_ENERGY_2);
            Target.Description = _localizationManager.Get(UIText.NOT_ENOUGH_ENERGY_3);
            Target.ShopButton = _localizationManager.Get("shop");
            
            // Aborts a loop left from an earlier show so that two loops never update the same
            // labels.
            StopUpdate();
            _update =  _taskScheduler.Execute(UpdateTime(), TaskThreadExecute.Main);
        }

        protected override void OnIntentClose()
        {
            StopUpdate();
            
            base.OnIntentClose();
        }

        private void StopUpdate()
        {
            if (_update != null)
            {
                _update.Abort();
                _update = null;
            }
        }

        private IEnumerator UpdateTime()
        {
            // Nothing inside ends this loop; it stops only when StopUpdate aborts the task.
            while (true)
            {
                HeroManagerOnOnChangeEnergy();
                
                yield return new TaskWait(0.1F);
            }
        }

        private void HeroManagerOnOnChangeEnergy()
        {
            // The price depends on the NPC id and level from the window data and on its Count, and
            // it is re-read on every tick.
            int price = _mapEnergyManager.GetNpcAttackShotPrice(Data.Data.id, Data.Data.level, Data.Count);
            float heroEnergy = _heroManager.Energy;

            float priceMinusEnergy = price - heroEnergy;
        
            // Seconds needed to regenerate the shortfall at the hero's grow speed; for example,
            // price 50, energy 20 and speed 0.5 give 30 / 0.5 = 60.
            float needTime = priceMinusEnergy / _heroManager.EnergyGrowSpeed;
            
            // The shortfall is rounded up, so 29.2 missing energy shows as 30.
            Target.Energy = Mathf.CeilToInt(priceMinusEnergy).ToString();
            Target.Time = _timeFormat.BuildFormat(needTime, false, true, true, true, true);

            // Zero or negative means the hero can now pay, so the window steps back instead of
            // staying open.
            if (priceMinusEnergy <= 0)
            {
                Back();
            }
        }

        private void TargetOnOpenShop()
        {
            Close(false);
            _actionManager.AddAction(new Map.ActionMapOpenEnergyShop(true));
        }

        public MapNotEnoughEnergyWindowData Data
        {
            get { return base.Data as MapNotEnoughEnergyWindowData; }
        }
    }
}
