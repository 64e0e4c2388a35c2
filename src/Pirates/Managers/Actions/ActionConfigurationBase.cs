using System;
using System.Collections.Generic;
using Pirates.Types;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The tables behind the action manager: which ActionValidate checks an action of an object,
    /// and which ActionRequirement handles each requirement of an action, for a met and an unmet
    /// requirement. A later registration of the same key replaces the earlier one.
    /// </summary>
    public abstract class ActionConfigurationBase
    {
        private readonly Dictionary<long, Type> _validateActions = new Dictionary<long, Type>();
        private readonly Dictionary<long, Type> _requirementActions = new Dictionary<long, Type>();

        public abstract void Initialize();

        protected void RegisterValidateAction<T>(GameObjectType objectType, GameActionType actionType) where T : ActionValidate
        {
            _validateActions[Key((int)objectType, (int)actionType, false)] = typeof(T);
        }

        protected void RegisterRequirementAction<T>(GameActionType actionType, GameObjectType objectType, bool isValid) where T : ActionRequirement
        {
            _requirementActions[Key((int)actionType, (int)objectType, isValid)] = typeof(T);
        }

        /// <summary>
        /// Null when nothing is registered for the pair.
        /// </summary>
        public ActionValidate CreateValidateAction(GameObjectType objectType, GameActionType actionType)
        {
            Type type;
            if (!_validateActions.TryGetValue(Key((int)objectType, (int)actionType, false), out type))
            {
                return null;
            }

            return (ActionValidate)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Null when nothing is registered for the requirement.
        /// </summary>
        public ActionRequirement CreateRequirementAction(GameActionType actionType, GameObjectType objectType, bool isValid)
        {
            Type type;
            if (!_requirementActions.TryGetValue(Key((int)actionType, (int)objectType, isValid), out type))
            {
                return null;
            }

            return (ActionRequirement)Activator.CreateInstance(type);
        }

        private static long Key(int first, int second, bool isValid)
        {
            return ((long)first << 33) | ((long)(uint)second << 1) | (isValid ? 1L : 0L);
        }
    }
}
