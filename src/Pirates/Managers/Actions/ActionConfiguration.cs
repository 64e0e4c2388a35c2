/*
 * Fills the action registry at setup. Each validation action is keyed by object type and action
 * type, and each requirement action by action type, object type and a boolean flag. These
 * registrations alone decide which validators and requirement checks apply to building upgrades
 * and type changes, builders, unit production and healing, hero item crafting, card research and
 * resource purchases.
 */
using Pirates.Managers.ValidationActions;
using Pirates.Managers.RequirementActions;
using Pirates.Types;
using GameObjectType = Pirates.Types.GameObjectType;


namespace Pirates.Managers.Actions
{
    public class ActionConfiguration : ActionConfigurationBase
    {

        public ActionConfiguration()
        {

        }

        /// <summary>
        /// The argument order differs between the two calls: validators take the object type first,
        /// requirement actions take the action type first.
        /// </summary>
        public override void Initialize()
        {

            // available actions
            RegisterValidateAction<ActionValidateUpgradeBuilding>(GameObjectType.Building, GameActionType.ChangeLevel);
            // Changing a building's type has its own validator, separate from the upgrade one.
            RegisterValidateAction<ActionValidateChangeBuildingType>(GameObjectType.Building, GameActionType.ChangeType);
            // The same builder-availability validator is registered for both ChangeType and
            // ChangeLevel on Builder.
            RegisterValidateAction<ActionValidateAvailableBuilder>(GameObjectType.Builder, GameActionType.ChangeType);
            RegisterValidateAction<ActionValidateAvailableBuilder>(GameObjectType.Builder, GameActionType.ChangeLevel);
            // Units have separate validators for production and for healing, which is registered
            // as Recover.
            RegisterValidateAction<ActionValidateProduceUnits>(GameObjectType.Unit, GameActionType.Produce);
            RegisterValidateAction<ActionValidateTreatUnits>(GameObjectType.Unit, GameActionType.Recover);
            RegisterValidateAction<ActionValidateCraft>(GameObjectType.HeroItem, GameActionType.Produce);

            // Card research is registered as a ChangeLevel on Card.
            RegisterValidateAction<ActionValidateResearch>(GameObjectType.Card, GameActionType.ChangeLevel);

            // requirement actions (Buy)
            RegisterRequirementAction<ActionRequirementResource>(GameActionType.Buy, GameObjectType.Resource, true);

            // requirement actions (ChangeLevel)
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.ChangeLevel, GameObjectType.Resource, true);
            // Most requirement checks below are registered in pairs, once with the flag true and
            // once false. The Buy resource check above is registered only with true.
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.ChangeLevel, GameObjectType.Resource, false);
            // Upgrades also check building, builder and item requirements on top of resources.
            RegisterRequirementAction<ActionRequirementNeedBuilding>(GameActionType.ChangeLevel, GameObjectType.Building, true);
            RegisterRequirementAction<ActionRequirementNeedBuilding>(GameActionType.ChangeLevel, GameObjectType.Building, false);
            RegisterRequirementAction<ActionRequirementAvailableBuilder>(GameActionType.ChangeLevel, GameObjectType.Builder, true);
            RegisterRequirementAction<ActionRequirementAvailableBuilder>(GameActionType.ChangeLevel, GameObjectType.Builder, false);
            RegisterRequirementAction<ActionRequirementItem>(GameActionType.ChangeLevel, GameObjectType.Item, true);
            RegisterRequirementAction<ActionRequirementItem>(GameActionType.ChangeLevel, GameObjectType.Item, false);

            // requirement actions (ChangeType)
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.ChangeType, GameObjectType.Resource, false);
            // Type changes check resources, a builder and items, but have no building requirement.
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.ChangeType, GameObjectType.Resource, true);
            RegisterRequirementAction<ActionRequirementAvailableBuilder>(GameActionType.ChangeType, GameObjectType.Builder, true);
            RegisterRequirementAction<ActionRequirementAvailableBuilder>(GameActionType.ChangeType, GameObjectType.Builder, false);
            RegisterRequirementAction<ActionRequirementItem>(GameActionType.ChangeType, GameObjectType.Item, true);
            RegisterRequirementAction<ActionRequirementItem>(GameActionType.ChangeType, GameObjectType.Item, false);

            // requirement actions (Produce)
            RegisterRequirementAction<ActionRequirementItem>(GameActionType.Produce, GameObjectType.Item,true);
            RegisterRequirementAction<ActionRequirementItem>(GameActionType.Produce, GameObjectType.Item, false);
            // Produce adds a hero level check on top of item and resource checks.
            RegisterRequirementAction<ActionRequirementCheckHeroLevel>(GameActionType.Produce, GameObjectType.Hero, true);
            RegisterRequirementAction<ActionRequirementCheckHeroLevel>(GameActionType.Produce, GameObjectType.Hero, false);

            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.Produce, GameObjectType.Resource, true);
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.Produce, GameObjectType.Resource, false);
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.Produce, GameObjectType.Resource, false);

            // requirement actions (Recover)
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.Recover, GameObjectType.Resource, true);
            // Recover is registered with resource checks only.
            RegisterRequirementAction<ActionRequirementBuyResource>(GameActionType.Recover, GameObjectType.Resource, false);

        }

    }
}
