/*
 * Models for the troop pool tab: the pool's own troops and incoming reinforcements, each troop
 * wrapping its TroopsData.
 */
using System.Collections.Generic;
using Core;
using Pirates.Managers.Data;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class PoolModel : PoolMarchGarrisonModel
    {
        public PoolModel()
        {
            Troops = new List<TroopModel>();
            Reinforcements = new List<ReinforcementMarchModel>();
        }

        public readonly List<ReinforcementMarchModel> Reinforcements;
        public readonly List<TroopModel> Troops;
    }

    /// <summary>
    /// CountTroops is a separate field, not derived from Troops, so it can differ from the Troops
    /// list.
    /// </summary>
    public class ReinforcementMarchModel : Observable
    {
        public string SenderName;
        public double ArrivedTime;
        public readonly List<TroopModel> Troops;
        public int CountTroops;

        public ReinforcementMarchModel()
        {
            Troops = new List<TroopModel>();
        }
    }

    /// <summary>
    /// Id, Level and TrainPosition are read from Info, which is fixed at construction and never
    /// replaced.
    /// </summary>
    public sealed class TroopModel : Observable
    {
        public readonly TroopsData Info;
        public AsyncSprite Icon;
        public string Name;
        public string CountName;

        public TroopModel(TroopsData info)
        {
            Info = info;
        }

        public int Id
        {
            get
            {
                return this.Info.Id;
            }
        }

        public int Level
        {
            get
            {
                return Info.Level;
            }
        }

        public int TrainPosition
        {
            get
            {
                return Info.TrainPosition;
            }
        }
    }
}
