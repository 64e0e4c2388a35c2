/*
 * Integer ids for buildings. The first group takes 1 to 28, nine landscape entries take 34 to 42,
 * and CampaignTownHall takes 101, which leaves 29 to 33 and 43 to 100 unassigned.
 */
namespace Types
{
    /// <summary>
    /// Class defines identifiers of the buildings.
    /// </summary>
    public class BuildingId
    {
        #region Ids

        // user

        public const int TownHall = 1;
        public const int ClanCastle = 2;
        public const int HidingPlace = 3;
        public const int Sawmill = 4;
        public const int Farm = 5;
        public const int Colliery = 6;
        public const int Quarry = 7;
        public const int GoldExtraction = 8;
        public const int Academy = 9;
        public const int Smithy = 10;
        public const int Gymnasium = 11;
        public const int Healer = 12;
        public const int Market = 13;
        public const int Tavern = 14;
        public const int Marquee = 15;
        public const int CollectionPoint = 16;
        public const int Wall = 17;
        public const int Gun = 18;
        public const int TowerThrowers = 19;
        public const int Mortar = 20;
        public const int MagicTower = 21;
        public const int AirGun = 22;
        public const int Bunker = 23;
        public const int Mine = 24;
        public const int Bomb = 25;
        public const int Trap = 26;
        public const int AirMine = 27;
        public const int AirBomb = 28;
        /// <summary>
        /// Landscape1 to Landscape9 are consecutive, so LandscapeN equals 33 plus N.
        /// </summary>
        public const int Landscape1 = 34;
        public const int Landscape2 = 35;
        public const int Landscape3 = 36;
        public const int Landscape4 = 37;
        public const int Landscape5 = 38;
        public const int Landscape6 = 39;
        public const int Landscape7 = 40;
        public const int Landscape8 = 41;
        public const int Landscape9 = 42;

		// campaign
		public const int CampaignTownHall = 101;

        #endregion
    }
}
