/*
 * Window data for the after-fight report. It holds outcome flags, the fight log id, five resource
 * amounts and per-unit losses. SetItems maps item ids onto the resource fields and then notifies
 * UPDATE_ITEMS subscribers, which the mediator uses to re-render. The row and localized-text
 * classes below carry values prepared for the view.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Pirates.Managers;
using UnityEngine;

namespace ReportAfterFight.Data
{
    public class ReportAfterFightData : WindowData
    {
        /// <summary>
        /// Add and remove forward to a OneListener, which SetItems invokes.
        /// </summary>
        public event Action UPDATE_ITEMS
        {
            add { _updateItemsListener.Add(value); }
            remove { _updateItemsListener.Remove(value); }
        }
        
        private readonly OneListener _updateItemsListener = new OneListener();

        /// <summary>
        /// Ids outside the five resources are ignored, and a repeated id keeps its last count.
        /// Resources not in the array keep their old value. For example, one GOLD item with count
        /// 300 sets only Gold to 300. Subscribers are notified once after the loop, even if nothing
        /// matched.
        /// </summary>
        public void SetItems(ItemCount[] items)
        {
            foreach (var item in items)
            {
                switch (item.id)
                {
                    case (int)Pirates.Types.ResourceType.FOOD:
                        Food = item.count;
                        break;
                    case (int)Pirates.Types.ResourceType.WOOD:
                        Wood = item.count;
                        break;
                    case (int)Pirates.Types.ResourceType.IRON:
                        Iron = item.count;
                        break;
                    case (int)Pirates.Types.ResourceType.STONE:
                        Stone = item.count;
                        break;
                    case (int)Pirates.Types.ResourceType.GOLD:
                        Gold = item.count;
                        break;
                }
            }
            
            _updateItemsListener.Invoke();
        }
        
        public AsyncSprite Icon { get; set; }
        public bool IsWin { get; set; }
        public bool IsAgressor { get; set; }
        public long FightLogId { get; set; }
        public int Food { get; set; }
        public int Wood { get; set; }
        public int Iron { get; set; }
        public int Stone { get; set; }
        public int Gold { get; set; }
        /// <summary>
        /// The mediator sorts this array in place by train position.
        /// </summary>
        public UnitData[] UnitsData { get; set; }
    }

    /// <summary>
    /// Raw per-unit figures. The mediator scales Loss by 0.8 for display, while FormatedLoss
    /// returns the unscaled value.
    /// </summary>
    public class UnitData
    {
        public int Id { get; set; }
        public int Level { get; set; }
        public int Loss { get; set; }
        public int TotalQuantity { get; set; }

        public string FormatedLoss
        {
            get
            {
                return Loss.ToString();
            }
        }

    }

    /// <summary>
    /// Display-ready values for one lost-unit row. UnitInfo is the short label, and UnitsInfoWide
    /// is the longer text used in the row's info bubble.
    /// </summary>
    public class UnitWindowData : OverrodeOperator
    {
        public AsyncSprite Icon { get; set; }
        public string UnitInfo { get; set; }
        public string Name { get; set; }
        public string UnitsInfoWide { get; set; }
    }
    
    /// <summary>
    /// Localized window strings. The mediator refreshes them on every read of its property.
    /// </summary>
    public class ReportAfterFightEntity : OverrodeOperator
    {
        public string Win { get; set; }
        public string Defeat { get; set; }
        public string ResourceCollected { get; set; }
        public string ResourceLost { get; set; }
        public string TroopsLost { get; set; }
        public string Close { get; set; }
        public string Details { get; set; }
        public string UnitResurrectionHint { get; set; }

    }

}
