/*
 * Removes its unit from the unit manager the first time the MoveComponent on the same GameObject
 * reports a finished path; without a MoveComponent it does nothing.
 */
using System.Collections.Generic;
using Locations.Components;
using Locations.Managers;
using UnityEngine;
using Utilities;
using Injection;

namespace Locations.Components
{
    public class RemoveUnitAfterFinishPath : LocationObjectComponent
    {
        [Inject]
        private LocationUnitManager _unitManager;

        private MoveComponent _mover;

        protected override void Initialize()
        {
            _mover = GetComponent<MoveComponent>();
            if (_mover) {
                _mover.OnEndPath += OnFinishPath;
            }
        }

        /// <summary>
        /// Unsubscribing before removal makes this run only once; the unit is removed by its Id.
        /// </summary>
        private void OnFinishPath(LocationUnit unit) {
            _mover.OnEndPath -= OnFinishPath;
            _unitManager.Remove ( unit.Id );
        }
    }
}
