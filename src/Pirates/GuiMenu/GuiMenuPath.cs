/*
 * Holds the prefab paths of the GUI-menu buttons as static strings. Callers pass them to Map, and
 * GuiMenuMediatorManager uses each path twice: to ask the prefab manager whether a button is
 * loaded, and to match the COMPLETE event of the provider loading that prefab.
 */
namespace Pirates.GuiMenu {
    public class GuiMenuPath {
        public static readonly string Cancel = "GUI/Prefabs/GuiMenu/CancelButton";
        public static readonly string ChangeType = "GUI/Prefabs/GuiMenu/ChangeTypeButton";
        public static readonly string ChargeAll = "GUI/Prefabs/GuiMenu/ChargeAllButton";
        public static readonly string Charge = "GUI/Prefabs/GuiMenu/ChargeButton";
        public static readonly string Clan = "GUI/Prefabs/GuiMenu/ClanButton";
        public static readonly string Clean = "GUI/Prefabs/GuiMenu/CleanButton";
        public static readonly string Craft = "GUI/Prefabs/GuiMenu/CraftButton";
        public static readonly string Crusade = "GUI/Prefabs/GuiMenu/CrusadeButton";
        public static readonly string MarchesReinforcement = "GUI/Prefabs/GuiMenu/MarchesReinforcementButton";
        public static readonly string Garrison = "GUI/Prefabs/GuiMenu/GarrisonButton";
        public static readonly string Help = "GUI/Prefabs/GuiMenu/HelpButton";
        public static readonly string Hero = "GUI/Prefabs/GuiMenu/HeroButton";
        public static readonly string Info = "GUI/Prefabs/GuiMenu/InfoButton";
        /// <summary>
        /// Unlike the others, this path names a text element rather than a button prefab.
        /// </summary>
        public static readonly string NameText = "GUI/Prefabs/GuiMenu/GuiMenu - TextName";
        public static readonly string Research = "GUI/Prefabs/GuiMenu/ResearchButton";
        public static readonly string SelectWalls = "GUI/Prefabs/GuiMenu/SelectWallsButton";
        public static readonly string Sell = "GUI/Prefabs/GuiMenu/SellButton";
        public static readonly string SpellCreate = "GUI/Prefabs/GuiMenu/SpellButton";
        public static readonly string Statistic = "GUI/Prefabs/GuiMenu/StatisticButton";
        public static readonly string Treatment = "GUI/Prefabs/GuiMenu/TreatmentButton";
        public static readonly string TurnWalls = "GUI/Prefabs/GuiMenu/TurnWallsButton";
        public static readonly string UnitTrain = "GUI/Prefabs/GuiMenu/UnitTrainButton";
        public static readonly string UpgradeWalls = "GUI/Prefabs/GuiMenu/UpgradeWallsButton";
        public static readonly string AcademyReserches = "GUI/Prefabs/GuiMenu/AcademyResearchesButton";
        public static readonly string Market = "GUI/Prefabs/GuiMenu/MarketButton";
        public static readonly string Reinforcement = "GUI/Prefabs/GuiMenu/ReinforcementButton";
        public static readonly string Repair = "GUI/Prefabs/GuiMenu/RepairButton";
        public static readonly string Upgrade = "GUI/Prefabs/GuiMenu/UpgradeButton";
    }
}
