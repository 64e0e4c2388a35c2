/*
 * Holds sprite names as static strings and maps numeric card-type, building and resource ids to
 * them. Each lookup is a switch that returns one of these strings. Any id without a case returns
 * null, so callers must be ready for null.
 */
using UnityEngine;

namespace Pirates.Utilities
{
    public class GetSpriteByNameUtilites
    {
        #region Карты
        //Карты
        public static readonly string BonusAttackBack = "Smallcard_attack";
        public static readonly string BonusDefenceBack = "Smallcard_defense";
        public static readonly string BonusTactickBack = "Smallcard_tactics";
        public static readonly string BonusAnyBack = "Card_Back";
        #endregion

        #region ProgressBar
        //Необходимо дать нужный спрайт для ProgressBar
        //ProgressBar вместимости
        public static readonly string CapacityProgressIconGold = "Capacity_goldResources";
        public static readonly string CapacityProgressIconWood = "Capacity_woodResources";
        public static readonly string CapacityProgressIconUnits = "Capacity_units";
        public static readonly string CapacityProgressIconSpells = "Capacity_spells";
        //ProgressBar продуктивности
        public static readonly string ProductivityProgressIconGold = "GoldResource_productivity";
        public static readonly string ProductivityProgressIconWood = "WoodResource_Productivity";
        #endregion

		#region Покупка ресурсов
		public static readonly string SmallGuiMenuIconWood = "Gui_Wood";
		public static readonly string SmallGuiMenuIconGold = "Gui_Coin";
		public static readonly string SmallGuiMenuIconGems = "Gui_Crystal";
		public static readonly string BigGuiMenuIconWood = "woodIcon";
		public static readonly string BigGuiMenuIconGold = "GuiMenu_GoldCoin";
		public static readonly string BigGuiMenuIconGems = "Finish_Icon";
		#endregion

		#region Методы

        /// <summary>
        /// Use types 1, 2 and 3 pick the attack, defence and tactics backs, and 0 picks the generic
        /// back. Any other value returns null.
        /// </summary>
        public static string GetBonusBack(int useType) 
        {
            switch (useType)
            {
                case 1:
					return BonusAttackBack;
                case 2:
					return BonusDefenceBack;
                case 3:
					return BonusTactickBack;
                case 0:
					return BonusAnyBack;
            }

            return null;
        }

        /// <summary>
        /// Four building ids (14, 16, 2 and 26) share the units icon. Id 13 gets the gold icon and
        /// id 4 the wood icon, and every other id returns null.
        /// </summary>
        public static string GetCapacityProgressIconByBuildingId(int buildingId)
        {
            switch (buildingId)
            {
                case 14:
                case 16:
                case 2:
                case 26:
					return CapacityProgressIconUnits;
                case 13:
					return CapacityProgressIconGold;
                case 4:
					return CapacityProgressIconWood;
            }

            return null;
        }
        /// <summary>
        /// Covers only buildings 13 and 4, the same ids that get the gold and wood icons in the
        /// capacity lookup above.
        /// </summary>
        public static string GetProductivityProgressIconByBuildingId(int buildingId)
        {
            switch (buildingId)
            {
                case 13:
					return ProductivityProgressIconGold;
                case 4:
					return ProductivityProgressIconWood;
            }

            return null;
        }
        /// <summary>
        /// Takes resource ids, not building ids, and returns the productivity icon names: 6 gives
        /// the gold one and 3 the wood one.
        /// </summary>
        public static string GetCostProgressIconByResourceId(int resourceId)
        {
            switch (resourceId)
            {
                case 6:
					return ProductivityProgressIconGold;
                case 3:
					return ProductivityProgressIconWood;
            }

            return null;
        }

        /// <summary>
        /// Accepts the same three resource ids as the small-menu lookup below. Ids 6, 3 and 1 give
        /// the big gold, wood and gems names.
        /// </summary>
        public static string GetResourceIconForGuiMenuBigByResourceId(int resourceId)
        {
            switch (resourceId)
            {
                case 6:
					return BigGuiMenuIconGold;
                case 3:
					return BigGuiMenuIconWood;
                case 1:
					return BigGuiMenuIconGems;
                default:
                    return null;
            }
        }

        /// <summary>
        /// This method returns the small-menu name for a resource id, and the method above returns
        /// the big-menu name. Any id other than 6, 3 or 1 yields null.
        /// </summary>
        public static string GetResourceIconForGuiMenuSmallByResourceId(int resourceId)
        {
            switch (resourceId)
            {
                case 6:
					return SmallGuiMenuIconGold;
                case 3:
					return SmallGuiMenuIconWood;
                case 1:
					return SmallGuiMenuIconGems;
                default:
                    return null;
            }
        }
		#endregion
    }
}
