/*
 * Models for the map campaign lists: a shared base that holds campaign data, sprites and troops, a
 * march model that adds progress and march-specific data, and a container with lists of own and
 * enemy marches. Most derived values are read live from Info, so Info must be assigned before they
 * are read. Setters are internal, so only code in the same assembly fills these models.
 */
using UnityEngine;
using Core;
using Pirates.Managers.Data;
using Pirates.Managers;

namespace Pirates.UI.Models
{
    public abstract class MapCampaignModel : Observable
    {
        /// <summary>
        /// Identifier fixed at construction; Troops is created empty and filled by callers.
        /// </summary>
        public readonly int Id;
        public readonly System.Collections.Generic.List<TroopModel> Troops;

        protected MapCampaignModel(int id)
        {
            Id = id;
            Troops = new System.Collections.Generic.List<TroopModel>();
        }

        public Map.MapCampaignData Info
        {
            get;
            internal set;
        }

        public AsyncSprite Avatar
        {
            get;
            internal set;
        }

        public AsyncSprite AvatarBack 
        {
            get;
            internal set;
        }

        public AsyncSprite HeroIcon
        {
            get;
            internal set;
        }

        public virtual string SenderName
        {
            get;
            set;
        }

        /// <summary>
        /// Reads through Info, so it throws NullReferenceException if Info is not yet set.
        /// </summary>
        public double CreatedTime
        {
            get
            {
                return Info.CreatedTime;
            }
        }
        
        public bool HasHero
        {
            get
            {
                return Info.UserHero != null;
            }
        }

        /// <summary>
        /// Valid only when HasHero is true; with no hero it dereferences a null UserHero.
        /// </summary>
        public string HeroName
        {
            get
            {
                return Info.UserHero.Name;
            }
        }

        public int HeroLevel
        {
            get
            {
                return Info.UserHero.Level;
            }
        }

        public string CountUnitsText
        {
            get;
            internal set;
        }

        /// <summary>
        /// Sum of Info.Count over Troops; 0 for an empty list. Example: troops of 10 and 5 give 15.
        /// Overridable so derived models can count differently.
        /// </summary>
        public virtual int CountUnits
        {
            get
            {
                return System.Linq.Enumerable.Sum<TroopModel>(this.Troops, (TroopModel temp) => temp.Info.Count);
            }
        }
    }

    /// <summary>
    /// Display state of a march's progress: current time, remaining-time label and bar colour.
    /// </summary>
    public sealed class MarchProgress : Observable
    {
        public double CurrentTime
        {
            get;
            internal set;
        }

        public string LabelRemainingTime
        {
            get;
            internal set;
        }

        public MarchProgressColor ProgressColor
        {
            get;
            internal set;
        }
    }

    public sealed class MarchModel : MapCampaignModel
    {
        /// <summary>
        /// MarchProgess and Resources are created here so they are never null for a built march.
        /// </summary>
        public MarchModel(int id) : base(id)
        {
            MarchProgess = new MarchProgress();
            Resources = new System.Collections.Generic.List<TroopModel>();
        }

        public readonly MarchProgress MarchProgess;
        public readonly System.Collections.Generic.List<TroopModel> Resources;

        public string Coordinates
        {
            get;
            internal set;
        }

        public string Description
        {
            get;
            internal set;
        }

        public AsyncSprite AvatarEnemy
        {
            get;
            internal set;
        }

        public AsyncSprite MarchIcon
        {
            get;
            internal set;
        }

        /// <summary>
        /// Info viewed as MarchData; null when Info holds another campaign data type, in which case
        /// Type and the other march properties below throw.
        /// </summary>
        public Map.MarchData MarchInfo
        {
            get
            {
                return Info as Map.MarchData;
            }
        }
        public Map.MarchType Type
        {
            get
            {
                return MarchInfo.Type;
            }
        }
        public bool IsAutoAttack
        {
            get
            {
                return MarchInfo.IsAutoAttack;
            }
        }
        public bool IsReturned
        {
            get
            {
                return MarchInfo.IsReturned;
            }
        }
        public double DurationTime
        {
            get
            {
                return MarchInfo.DurationTime;
            }
        }
        public bool IsWaitingForAttack
        {
            get
            {
                return MarchInfo.IsWaitingForAttack;
            }
        }
    }

    /// <summary>
    /// Lists of own and enemy marches, plus the shared count, label and hint from the base.
    /// </summary>
    public sealed class MarchesModel : PoolMarchGarrisonModel
    {
        public MarchesModel()
        {
            Marches = new System.Collections.Generic.List<MarchModel>();
            EnemyMarches = new System.Collections.Generic.List<EnemyMarchModel>();
        }

        public readonly System.Collections.Generic.List<MarchModel> Marches;
        public readonly System.Collections.Generic.List<EnemyMarchModel> EnemyMarches;
    }
}
