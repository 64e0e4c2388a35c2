/*
 * Copies the isUnderAttack flag of a BaseUnderAttackSummary onto
 * ActiveFightsManager.BaseUnderAttack, replacing any earlier value.
 */
using Net;
using Managers;
using UnityEngine;

namespace Net
{
    public class BaseUnderAttackCommand : INetCommand, INetCommand<BaseUnderAttackSummary>
    {
        [Injection.Inject]
        ActiveFightsManager _activeFightsManager;

        public BaseUnderAttackCommand()
        {
        }

        public void Execute(BaseUnderAttackSummary data)
        {
            _activeFightsManager.BaseUnderAttack = data.isUnderAttack;
        }
	}
}
