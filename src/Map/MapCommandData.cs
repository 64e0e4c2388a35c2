/*
 * Plain data carried by the map's network messages and handed to the commands that apply them.
 * Most types only hold fields. The few members with logic derive display values: owner lookups
 * that cope with a missing owner, numbers with thousands separators, total march time, and a
 * shield countdown measured from when the object was built. MapData gives cell contents a shared
 * serverId and coords, and MapDecor, MapDeposit, MapNpc and MapUser extend it.
 */
using System;
using System.Linq;
using UnityEngine;
using Map;

namespace Map
{
    /// <summary>
    /// Attacking march as shown to the player. supports nests further marches of the same shape,
    /// and serverId picks which per-server march manager receives it.
    /// </summary>
    public class MapAttackingMarch
    {
        public int marchId;

        public bool showTime;

        public MapUser owner;
        public Common.Data.ItemLevelCount[] units;
        public int totalUnitsCount;
        public MapHeroInfo heroInfo;

        public int[] buffs;

        public int[] heroBuffs;

        public MapAttackingMarch[] supports;

        public int serverId;

        public Point coords;
    }

    public class MapBaseInTheFire
    {
        public int serverId;
        public Point coords;
    }

    public sealed class MapBlockedMarch
    {
        public int marchId;
    }

    public class MapCancelAttackingMarch
    {
        public int id;
    }

    /// <summary>
    /// Base for anything placed on a map cell, which is located by its server and its coords.
    /// </summary>
    public class MapData
    {
        public int serverId;

        public Point coords;
    }

    public class MapDecor : MapData
    {
        public int id;
    }

    public class MapDeposit : MapData
    {
        public int objectId;

        public int id;

        public int level;

        public int resourcesLeft;

        public DepositOwner owner;

        public int parentNPCId;

        /// <summary>
        /// The owner accessors return 0 or null when the deposit has no owner. OwnerClanId also
        /// returns 0 when the owner has no clan.
        /// </summary>
        public int OwnerId
        {
            get { return owner != null ? owner.id : 0; }
        }

        public int OwnerClanId
        {
            get { return owner != null && owner.clanInfo != null ? owner.clanInfo.id : 0; }
        }

        public string OwnerIcon
        {
            get { return owner != null ? owner.icon : null; }
        }

        public string OwnerName
        {
            get { return owner != null ? owner.name : null; }
        }
    }

    public class DepositOwner
    {
        public int id;

        public string name;

        public int rating;

        public ClanInfo clanInfo;

        public string icon;

        /// <summary>
        /// Formats rating with invariant thousands separators whatever the device culture, so
        /// 1234567 becomes "1,234,567".
        /// </summary>
        public string ToPowerString()
        {
            return rating.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class MapFavorites
    {
        public MapFavorite[] items;
    }

    public class MapFavorite
    {
        public int index;
        public Point coords;
        public string comment;

        public int createTime;
        public MapFavoriteType type;
        public string name;
        public string icon;
    }

    public class MapMarchInfo
    {
        public int serverId;
        public int marchId;

        public bool includeHero;

        public MarchType type;

        public Point from;

        public Point to;

        public float passedTime;

        public float remainingTime;

        public int ownerId;

        /// <summary>
        /// Whole march duration: passedTime 12.5 plus remainingTime 7.5 gives 20.
        /// </summary>
        public float TotalTime
        {
            get { return passedTime + remainingTime; }
        }
    }

    public class MapMarchFullInfo
    {
        public int serverId;

        public int marchId;

        public MapUser owner;

        public bool includeHero;

        public MarchStatus status;

        public MarchType type;

        public Point from;

        public Point to;

        public float passedTime;

        public float remainingTime;

        public int timeToStart;

        public Common.Data.ItemCount[] resources;

        public Common.Data.ItemLevelCount[] units;

        /// <summary>
        /// Unlike MapAttackingMarch.supports, these supports are plain ints rather than nested
        /// march objects.
        /// </summary>
        public int[] supports;

        public bool blocked;

        public MapMarchObjectInfo objectInfo;

        public MarchFightMode fightMode;

        public MapMarchHeroInfo heroInfo;

        public float TotalTime
        {
            get { return passedTime + remainingTime; }
        }
    }

    public class MapMarchHeroInfo
    {
        public int unitId;
        public int level;
        public string name;
    }

    public class MapMarchObjectInfo
    {
        public int id;
        public int level;
        public MapMarchObjectType type;
        public string name;
        public string icon;
        public int maxCollectResourcesCount;
    }

    public class MapMarchesFullInfo
    {
        public MapMarchFullInfo[] marches;
    }

    public class MapMarchesInfo
    {
        public MapMarchInfo[] marches;
    }

    public class MapNpc : MapData
    {
        public int objectId;
        public int id;
        public int level;
        public int hp;
    }

    /// <summary>
    /// Contents of one requested region on a server; MapRegionCommand applies it to that server's
    /// grid.
    /// </summary>
    public class MapRegion
    {
        public int serverId;

        public Map.Data.Region region;

        public MapUser[] users;

        public MapNpc[] npcs;

        public MapDeposit[] deposits;
    }

    public class MapRemoveMarch
    {
        public int marchId;
        public int serverId;
    }

    /// <summary>
    /// When coords equals Point.Zero, MapRemoveObjectCommand finds the cell by type and id instead
    /// of by coordinates.
    /// </summary>
    public class MapRemoveObject
    {
        public int serverId;
        public Point coords;
        public MapCellType type;
        public int id;
    }

    public class MapSeriesAttacks
    {
        public int objectId;
        public int attackCount;
        public int remainingTime;
    }

    public class MapServers
    {
        public MapServer[] servers;
    }

    public class MapServer
    {
        public int id;
        public string name;
        public string icon;
        public int count;
        public int created;
        public string kingName;
        public string kingClanName;

        /// <summary>
        /// Overwrites every field from data, so an existing instance can be updated in place.
        /// </summary>
        public void CopyFrom(MapServer data)
        {
            id = data.id;
            name = data.name;
            icon = data.icon;
            count = data.count;
            created = data.created;
            kingName = data.kingName;
            kingClanName = data.kingClanName;
        }
    }

    /// <summary>
    /// Map player. Its shield countdown is measured on Environment.TickCount, starting from when
    /// the object was constructed.
    /// </summary>
    public class MapUser : MapData
    {
        public int id;
        public string name;
        public string baseName;
        public int baseInTheFire;
        public int level;
        public int premiumId;
        public int shieldFinish;
        public string icon;
        public int rating;
        public int commandCenterLevel;
        public ClanInfo clanInfo;
        public int skinId;

        public bool inBattle;

        public MapUser()
        {
            // Records the construction moment; shieldFinish is counted as seconds after this
            // point.
            _time = Environment.TickCount;
        }

        private readonly int _time;

        public float ShieldRemainingTime
        {
            get { return InternalShieldRemainingTime / 1000f; }
        }

        public bool Shield
        {
            get { return InternalShieldRemainingTime > 0; }
        }

        private int InternalShieldRemainingTime
        {
            // Milliseconds of shield left, never negative. Example: shieldFinish 30, read 10 s
            // after construction, gives 30000 - 10000 = 20000, so ShieldRemainingTime is 20 and
            // Shield is true.
            get { return Math.Max(0, _time + shieldFinish * 1000 - Environment.TickCount); }
        }

        /// <summary>
        /// Same invariant "#,0" formatting as DepositOwner.ToPowerString.
        /// </summary>
        public string ToRatingString()
        {
            return rating.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class MapUserInfo
    {
        public int serverId;
        public Point coords;
        public string baseName;
        public int baseInTheFire;
        public int basePremium;
    }

    /// <summary>
    /// Incoming attacking marches. MapWatchtowerCommand passes this payload to both the user's
    /// enemy marches and the march manager.
    /// </summary>
    public class MapWatchtower
    {
        public MapAttackingMarch[] marches;
    }

    public sealed class TransferInfo
    {
        public int id;

        public string name;

        public int remainingTime;
    }
}

namespace Map
{
    public class ClanInfo
    {
        public int id;
        public string name;
        public string icon;
    }

    public class MapHeroInfo
    {
        public int unitId;
        public int level;
        public long experience;
        public string name;
    }
}
