/*
 * Builds the hero bonuses tab. When the tab is shown, it reads the active buff records from
 * BuffManager and drops building type-change buffs. It merges records that share a buffId into one
 * entity whose value is the summed absolute value, then hands the list to HeroBonusesView. Mediate
 * must run first to bind the view and subscribe to its info click, which opens a bonus info pop-up
 * for the clicked entity. UnMediate removes that subscription, and OnHide disposes the view.
 */
using System.Collections.Generic;

using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

using Pirates.Records;
using Pirates.Managers;
using Pirates.Types;

using Injection;

namespace Pirates.UI.Mediators
{
    public class HeroBonusesMediator : TabMediator
    {
        private HeroBonusesView View { get; set; }

        [Inject] private BuffManager _buffManager;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private IWindowsManager _windowsManager;

        /// <summary>
        /// Reused across calls to group records by buffId. It is cleared at the start of each
        /// gathering, so it only reflects the most recent list.
        /// </summary>
        private readonly Dictionary<int, HeroWindowBuffEntity> _tempMap = new Dictionary<int, HeroWindowBuffEntity>();

        public override void Mediate(HeroBaseView view)
        {
            // The cast yields null for any other view type. The error is then logged and nothing
            // is subscribed.
            this.View = view as HeroBonusesView;

            if(this.View == null)
            {
                MVC.Log.Exception(new System.NullReferenceException());
                return;
            }

            // Paired with the removal in UnMediate, which must see the same view for the handler
            // to be detached.
            this.View.OnClickSpecificationInfo += OnClickSpecificationInfo;
        }

        public override void UnMediate()
        {
            if(this.View == null)
            {
                MVC.Log.Exception(new System.NullReferenceException());
                return;
            }

            this.View.OnClickSpecificationInfo -= OnClickSpecificationInfo;
        }

        public override void OnShow()
        {
            base.OnShow();

            // OpenedIndex is put back to DefaultIndex before the data arrives. Each showing
            // therefore starts from the default, not from the index left by the previous showing.
            this.View.OpenedIndex = this.View.DefaultIndex;
            this.View.SetData(GetAllActiveBuffs());
        }

        public override void OnHide()
        {
            base.OnHide();
            // Cleanup is left to the view's Dispose. The next OnShow supplies fresh data.
            this.View.Dispose();
        }

        private List<HeroWindowBuffEntity> GetAllActiveBuffs()
        {
            var result = new List<HeroWindowBuffEntity>();
            // A pooled list is borrowed to receive the records and is pushed back to the pool
            // after the loop.
            var tempData = _buffManager.GetBuffRecords(ListPool<BuffRecord>.Pop());

            _tempMap.Clear();

            foreach (var buff in EnumerablePool.Enumerator<BuffRecord>(tempData))
            {
                // Building buffs with the ChangeType action are left out of both the list and the
                // totals.
                if (buff.actorType == GameObjectType.Building && buff.actionType == GameActionType.ChangeType)
                    continue;

                HeroWindowBuffEntity heroWindowBuff;

                // The first record for a buffId creates the entity and fixes its ID, names and
                // types. Later records with that buffId only add to its value, and the result
                // keeps first-appearance order.
                if (!_tempMap.TryGetValue(buff.buffId, out heroWindowBuff))
                {
                    heroWindowBuff = new HeroWindowBuffEntity
                    {
                        ID = buff.id,
                        gameObject = buff.gameObject,
                        BuffID = buff.buffId,
                        ActionType = buff.actionType,
                        ActorType = buff.actorType,
                        BuffType = buff.buffType,
                        BuffValue = System.Math.Abs((float)System.Math.Round(buff.value, 2)),
                        BuffValueType = buff.valueType,
                        ActorTypeName = _localizationManager.Get(buff.name),
                        BuffTypeName = _localizationManager.Get(buff.buffType.ToString()),
                        FormatedValue = _buffManager.GetFormatedBuffValue(buff)
                    };

                    // Registering the entity here is what lets later records with the same buffId
                    // find it and add to it.
                    _tempMap[buff.buffId] = heroWindowBuff;
                    result.Add(heroWindowBuff);
                }
                else
                {
                    // Example: records with buffId 7 and values 0.1 then -0.25 give BuffValue 0.1
                    // and then 0.35. Each value is rounded to two places and made positive before
                    // it is added.
                    heroWindowBuff.BuffValue += (float)System.Math.Abs(System.Math.Round(buff.value, 2));
                    // The text is rebuilt from the latest record using the running total, so the
                    // final string reflects all merged records.
                    heroWindowBuff.FormatedValue = _buffManager.GetFormatedBuffValue(buff, heroWindowBuff.BuffValue);
                }
            }

            // After this push the pooled list belongs to the pool again and must not be read.
            ListPool<BuffRecord>.Push(tempData);

            return result;
        }

        private void AddBuffToCollection(BuffRecord buff, List<HeroWindowBuffEntity> collection)
        {
            if (buff == null || collection == null)
            {
                return;
            }

            HeroWindowBuffEntity data = new HeroWindowBuffEntity()
            {
                ID = buff.id,
                gameObject = buff.gameObject,
                BuffID = buff.buffId,
                ActionType = buff.actionType,
                ActorType = buff.actorType,
                BuffType = buff.buffType,
                BuffValue = (float)System.Math.Round(buff.value, 2),
                BuffValueType = buff.valueType,
                ActorTypeName = _localizationManager.Get(buff.name),
                BuffTypeName = _localizationManager.Get(buff.buffType.ToString()),
                FormatedValue = _buffManager.GetFormatedBuffValue(buff)
            };

            collection.Add(data);
        }

        private void OnClickSpecificationInfo(HeroWindowBuffEntity data)
        {
            // Opens the bonus info pop-up with the clicked entity wrapped in a BonusInfo payload.
            _windowsManager.Open(WindowId.INFO_BONUS_POP_UP, new UI.InfoBonusData.BonusInfo
            {
                BuffEntity = data
            });
        }
    }
}
