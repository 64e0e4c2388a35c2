using System;
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;

namespace Managers
{
    /// <summary>
    /// Runs the game's actions. Each AddAction call makes a queue of its own that starts at once:
    /// its actions run one after another, and the first that fails cancels the rest.
    /// </summary>
    public class ActionManager
    {
        /// <summary>
        /// The object and action that each kind of data is for, when it comes with no requirement.
        /// </summary>
        private static readonly Dictionary<Type, KeyValuePair<GameObjectType, GameActionType>> DataActions = new Dictionary<Type, KeyValuePair<GameObjectType, GameActionType>>
        {
            { typeof(ActionUpgradeBuildingData), new KeyValuePair<GameObjectType, GameActionType>(GameObjectType.Building, GameActionType.ChangeLevel) },
            { typeof(ActionChangeBuildingTypeData), new KeyValuePair<GameObjectType, GameActionType>(GameObjectType.Building, GameActionType.ChangeType) },
            { typeof(ActionProduceUnitData), new KeyValuePair<GameObjectType, GameActionType>(GameObjectType.Unit, GameActionType.Produce) },
            { typeof(ActionTreatUnitData), new KeyValuePair<GameObjectType, GameActionType>(GameObjectType.Unit, GameActionType.Recover) },
            { typeof(Pirates.Managers.ActionData.ActionCraftData), new KeyValuePair<GameObjectType, GameActionType>(GameObjectType.HeroItem, GameActionType.Produce) },
            { typeof(Pirates.Managers.ActionData.ActionResearchData), new KeyValuePair<GameObjectType, GameActionType>(GameObjectType.Card, GameActionType.ChangeLevel) }
        };

        [Inject]
        private IInject _inject;

        private readonly ActionConfigurationBase _configuration;

        public ActionManager()
        {
            _configuration = new ActionConfiguration();
            _configuration.Initialize();
        }

        public void AddAction(params ActionBase[] actions)
        {
            AddAction(null, null, actions);
        }

        /// <summary>
        /// onComplete is called when every action succeeded, onCancel when one failed.
        /// </summary>
        public void AddAction(Action onComplete, Action onCancel, params ActionBase[] actions)
        {
            var queue = new ActionBase();
            queue.AddActions(actions);
            queue.COMPLETE += result =>
            {
                queue.Dispose();
                if (result)
                {
                    onComplete.SafeInvoke();
                }
                else
                {
                    onCancel.SafeInvoke();
                }
            };
            Run(queue);
        }

        /// <summary>
        /// Runs the requirements of one player action through the ActionValidate registered for
        /// its object and action (those of the data when there is no requirement); that one does
        /// the action once they are met.
        /// </summary>
        public void AddAction(List<ValidationResult> requirements, Pirates.Managers.Actions.ActionData data, Action onSuccess = null, Action onCancel = null)
        {
            ActionValidate validate = null;
            KeyValuePair<GameObjectType, GameActionType> dataAction;
            if (requirements.Count > 0)
            {
                var actor = requirements[0].ActorRecord;
                validate = _configuration.CreateValidateAction(actor.actor, actor.action);
            }
            else if (data != null && DataActions.TryGetValue(data.GetType(), out dataAction))
            {
                validate = _configuration.CreateValidateAction(dataAction.Key, dataAction.Value);
            }

            if (validate == null)
            {
                validate = new ActionValidate();
            }

            validate.ValidationResult = requirements;
            validate.Data = data;
            AddAction(onSuccess, onCancel, validate);
        }

        /// <summary>
        /// The step for one requirement of an action; a requirement with nothing registered gets
        /// a step that does nothing.
        /// </summary>
        public ActionBase CreateAction(GameActionType actionType, RequirementItemRecord requirement, bool isValid)
        {
            var action = _configuration.CreateRequirementAction(actionType, (GameObjectType)requirement.type, isValid);
            if (action == null)
            {
                return new ActionBase();
            }

            action.RequirementItemRecord = requirement;
            return action;
        }

        internal void Run(ActionBase action)
        {
            _inject.Inject(action);
            action.Start();
        }
    }
}
