/*
 * Builds the table that decides which menu entries each building gets. Each Map call pairs a
 * mediator type with the view type it drives, under a GuiMenuPath constant, for one BuildingType
 * and GameState.PLAYER_BASE. Config calls Clear and then registers the entries group by group.
 * Info, Upgrade and NameText each cover the same sixteen building types, Garrison covers thirteen
 * of them, and the remaining entries each serve a single building. Every entry here uses
 * PLAYER_BASE, and a building type missing from a group gets no entry of that kind.
 */
using MVC.Configurations;
using MVC.Mediator;
using Pirates.Types;
using Pirates.UI.GuiMenu;
namespace Pirates.GuiMenu
{
    /// <summary>
    /// Only Config is overridden; Map and Clear come from GuiMenuMediatorConfigurationBase.
    /// </summary>
    public class GuiMenuMediatorConfiguration : GuiMenuMediatorConfigurationBase
    {
        /// <summary>
        /// A building offers only the entries listed for its type here. Adding a button to a
        /// building means adding one Map line with its mediator, view, path and building type.
        /// </summary>
        public override void Config()
        {
            // Clear is called before any Map call, so the whole table below is registered after
            // it.
            Clear();

            // The Info group pairs InfoButtonGuiMenuMediator with InfoButtonGuiMenuView for
            // sixteen building types, from Bastion through Academy. Decoration and Trash are not
            // among them, so each of those two gets only its own Sell or Clean entry further down.
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Bastion,       GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Barrack,       GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Market,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Research,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Forge,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Gymnasium,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Infirmary,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Marquee,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Mainmast,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.PirateGuild,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Vault,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.ResourceMine,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Wall,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Defence,        GameState.PLAYER_BASE);
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>       (GuiMenuPath.Info,                 BuildingType.Bomb,        GameState.PLAYER_BASE);
            // Academy closes each of the first three groups. A new building type needs a line in
            // every group whose entry it should offer.
            Map <InfoButtonGuiMenuMediator, InfoButtonGuiMenuView>        (GuiMenuPath.Info,                 BuildingType.Academy,        GameState.PLAYER_BASE);

            // The Upgrade group uses UpgradeBuildingGuiMenuMediator for the same sixteen types, in
            // the same order as the Info group. Each of these buildings therefore gets both an
            // info entry and an upgrade entry.
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Bastion,       GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Barrack,       GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Market,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Research,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Forge,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Gymnasium,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Infirmary,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Marquee,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Mainmast,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.PirateGuild,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Vault,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.ResourceMine,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Wall,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Defence,        GameState.PLAYER_BASE);   
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Bomb,        GameState.PLAYER_BASE);
            Map <UpgradeBuildingGuiMenuMediator, UpgradeBuildingGuiMenuView>       (GuiMenuPath.Upgrade,                 BuildingType.Academy,        GameState.PLAYER_BASE);

            // The NameText group pairs TextNameMediator with NameTextGuiMenuView, again for the
            // same sixteen building types as the Info and Upgrade groups.
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Bastion,       GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Barrack,       GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Market,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Research,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Forge,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Gymnasium,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Infirmary,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Marquee,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Mainmast,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.PirateGuild,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Vault,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.ResourceMine,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Wall,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Defence,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                            (GuiMenuPath.NameText,             BuildingType.Bomb,        GameState.PLAYER_BASE);
            Map <TextNameMediator, NameTextGuiMenuView>                             (GuiMenuPath.NameText,             BuildingType.Academy,        GameState.PLAYER_BASE);

            // The Garrison group covers thirteen types. Research, Wall and Bomb from the groups
            // above are left out, so those three buildings have no garrison entry.
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Bastion,       GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Barrack,       GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Market,        GameState.PLAYER_BASE);
            // Academy is listed fourth here, whereas the three groups above list it last.
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,            BuildingType.Academy,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,            BuildingType.Forge,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,            BuildingType.Gymnasium,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Infirmary,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Marquee,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Mainmast,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.PirateGuild,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Vault,        GameState.PLAYER_BASE);
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.ResourceMine,        GameState.PLAYER_BASE);
            // Defence is the last garrison entry. Wall and Bomb, which follow it in the earlier
            // groups, are skipped.
            Map <GarrisonButtonGuiMenuMediator, GarrisonButtonGuiMenuView> (GuiMenuPath.Garrison,             BuildingType.Defence,       GameState.PLAYER_BASE);


            // Statistic has a single entry, for Bastion only.
            Map <StatisticButtonGuiMenuMediator, StatisticButtonGuiMenuView> (GuiMenuPath.Statistic,             BuildingType.Bastion,       GameState.PLAYER_BASE);

            // From here on, each line gives one building an action entry of its own; unit training
            // goes to Barrack.
            Map <UnitTrainButtonGuiMenuMediator, UnitTrainButtonGuiMenuView>                           (GuiMenuPath.UnitTrain, BuildingType.Barrack, GameState.PLAYER_BASE);
            // The Research building gets the research button, though it has no garrison entry
            // above.
            Map <ResearchButtonGuiMenuMediator, ResearchButtonGuiMenuView>                            (GuiMenuPath.Research, BuildingType.Research, GameState.PLAYER_BASE);
            // Craft goes to Forge, and on the next line Treatment goes to Infirmary. Both of those
            // buildings also carry garrison entries.
            Map <CraftButtonGuiMenuMediator, CraftButtonGuiMenuView>                                   (GuiMenuPath.Craft, BuildingType.Forge, GameState.PLAYER_BASE);
            Map <TreatmentButtonGuiMenuMediator, TreatmentButtonGuiMenuView>                           (GuiMenuPath.Treatment, BuildingType.Infirmary, GameState.PLAYER_BASE);
            // Crusade is offered only on Marquee.
            Map <CrusadeButtonGuiMenuMediator, CrusadeButtonGuiMenuView>                               (GuiMenuPath.Crusade, BuildingType.Marquee, GameState.PLAYER_BASE);
            // Wall gets two entries of its own, SelectWalls here and TurnWalls on the next line,
            // on top of its info, upgrade and name entries.
            Map <SelectWallsButtonGuiMenuMediator, SelectWallsButtonGuiMenuVIew>                       (GuiMenuPath.SelectWalls, BuildingType.Wall, GameState.PLAYER_BASE);
            Map <TurnWallsButtonGuiMenuMediator, TurnWallsButtonGuiMenuVIew>                           (GuiMenuPath.TurnWalls, BuildingType.Wall, GameState.PLAYER_BASE);
            // Bomb likewise gets two entries, Charge and ChargeAll, each with its own mediator and
            // view, on top of the three common entries.
            Map <ChargeButtonGuiMenuMediator, ChargeButtonGuiMenuView>                                 (GuiMenuPath.Charge, BuildingType.Bomb, GameState.PLAYER_BASE);
            Map <ChargeAllButtonGuiMenuMediator, ChargeAllButtonGuiMenuView>                           (GuiMenuPath.ChargeAll, BuildingType.Bomb, GameState.PLAYER_BASE);
            // Decoration is mapped only here, to Sell. It has none of the info, upgrade, name or
            // garrison entries.
            Map <SellButtonGuiMenuMediator, SellButtonGuiMenuView>                                     (GuiMenuPath.Sell, BuildingType.Decoration, GameState.PLAYER_BASE);
            // Trash likewise has a single entry, Clean, and nothing else in this table.
            Map <CleanButtonGuiMenuMediator, CleanButtonGuiMenuView>                                   (GuiMenuPath.Clean, BuildingType.Trash, GameState.PLAYER_BASE);
            // Academy's research entry uses the AcademyReserches path constant, which is separate
            // from the Research path used for the Research building.
            Map <AcademyResearchButtonGuiMenuMediator, AcademyResearchButtonGuiMenuView>               (GuiMenuPath.AcademyReserches, BuildingType.Academy, GameState.PLAYER_BASE);
            // Market gets a market entry on top of its info, upgrade, name and garrison entries.
            Map <MarketButtonGuiMenuMediator, MarketButtonGuiMenuView>                                 (GuiMenuPath.Market, BuildingType.Market, GameState.PLAYER_BASE);
            // PirateGuild's reinforcement entry is the last registration Config makes.
            Map <ReinforcementButtonGuiMenuMediator, ReinforcementButtonGuiMenuView>            (GuiMenuPath.Reinforcement, BuildingType.PirateGuild, GameState.PLAYER_BASE);
       
        }
    }
}
