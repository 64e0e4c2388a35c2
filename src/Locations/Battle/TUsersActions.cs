/*
 * Replays the fight context's action list onto the fight actors and picks the step at which a new
 * action can be scheduled. ApplyActions is called with increasing steps, and each call applies the
 * actions that follow the last applied index and carry that step. Dispose drops both references,
 * after which the other members throw NullReferenceException.
 */
using System;
using System.Linq;
using JetBrains.Annotations;

namespace Locations.Battle
{
    public class TUsersActions
	{
        public const int MAX_ACTIONS_ON_STEP = 10;
        
        private TFightActors _fightActors;
        private TFightContext _fightInfo;
        private int _lastStep;
        private int _lastProcessedActionId;

        private int _nextHeroUsingStep;
        
        public TUsersActions(TFightContext fightInfo, TFightActors fightActors)
        {
            _fightInfo = fightInfo;
            _fightActors = fightActors;
            _lastStep = -1;
            _lastProcessedActionId = -1;
        }

        public void ApplyAction(FightActionRecord action)
        {
             // Unit and hero landings both go to AddAttackUnit, and other action types are
             // ignored.
             switch (action.type)
            {
                case TUserActionType.uatUnitLanding: 
                    _fightActors.AddAttackUnit(action);
                    break;
                case TUserActionType.uatSpellUsing:
                    _fightActors.AddSpell(action);
                    break;
                case TUserActionType.uatHeroLanding:
                    _fightActors.AddAttackUnit(action);
                    break;
                case TUserActionType.uatSetHeroTarget:
                    _fightActors.SetHeroTarget(action);
                    break;
             }
        }

        public void ApplyActions(int step)
        {
            _lastStep = step;
            while (ActionsAvailable)
            {

                FightActionRecord someAction = _fightInfo.Actions[_lastProcessedActionId + 1];
                // The first action with a different step halts processing and stays pending, so
                // the list has to be ordered by step or later actions are never reached.
                if (_lastStep == someAction.step)
                {
                    ApplyAction(someAction);
                    _lastProcessedActionId++;
                }
                else
                {
                    break;
                }
            }
        }

        public bool ActionsAvailable
        {
            get { return (_lastProcessedActionId + 1 < _fightInfo.Actions.Count); }
        }

        public int NextActionStep(int step, TUserActionType type)
        {
	        int lastAvailableStep = _fightInfo.Actions.Count == 0 ? -1 : _fightInfo.Actions.Last().step;
            if (type == TUserActionType.uatSetHeroTarget)
            {
                // For hero target actions, _nextHeroUsingStep raises the last step used below.
                lastAvailableStep = Math.Max(_nextHeroUsingStep, lastAvailableStep);
            }

            // If every action is earlier than the requested step, the requested step is returned;
            // for example, a last action at step 40 and a request for 45 give 45.
            if (lastAvailableStep < step)
            {
                return step;
            }
            int position = _fightInfo.Actions.Count - 1;
            // Counts the actions at the last step by walking back from the end of the list.
            while (position > -1 && _fightInfo.Actions[position].step == lastAvailableStep)
            {
                position--;
            }
            int actionsCount = _fightInfo.Actions.Count - position - 1;
		    // 10 or more actions push the action to the next step. For example, 10 actions at
		    // step 40 give 41.
		    if (actionsCount >= MAX_ACTIONS_ON_STEP)
		    {
                return lastAvailableStep + 1;
            }
            return lastAvailableStep;
        }

        public void Dispose()
        {
            _fightActors = null;
            _fightInfo = null;
        }
    }
}
