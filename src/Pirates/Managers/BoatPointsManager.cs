/*
 * Holds the scene transforms that boats and units move through: waypoint arrays for sending units
 * out, receiving them, and the return leg of each, four attack paths, and two fixed boat
 * positions. Initialize must run before the getters are used, because it fills in any missing
 * array or position and builds the index map that GetAttackDirectionByBoatIndex reads. The getters
 * return the stored arrays and transforms directly, so callers share them with this manager.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Managers;
using Records.Initialization;
using UnityEngine;
using Utilities.ExtensionsMethods;


namespace Pirates.Managers
{
    public class BoatPointsManager : Manager
    {
        [SerializeField] private Transform[] _sendUnitsDirection;
        
        [SerializeField] private Transform[] _sendUnitsReturnDirection;
        
        [SerializeField] private Transform[] _getUnitsDirection;
        
        [SerializeField] private Transform[] _getUnitsReturnDirection;
        
        [SerializeField] private Transform[] _attackBottomLeft;
        [SerializeField] private Transform[] _attackBottomRight;
        [SerializeField] private Transform[] _attackTopRight;
        [SerializeField] private Transform[] _attackTopLeft;
        
        [Space(5)]
        [SerializeField] private Transform _positionBoat;
        [SerializeField] private Transform _positionCapitanBoat;
        
        /// <summary>
        /// Maps a boat index to its attack path: 0 bottom-left, 1 bottom-right, 2 top-right, 3
        /// top-left. It is filled in Initialize with Dictionary.Add, so a second Initialize call
        /// would throw on the duplicate keys.
        /// </summary>
        private Dictionary<int, Transform[]> _attackDirections = new Dictionary<int, Transform[]>();

        protected override void Initialize()
        {
            // The points stood in the game's scene; where none are given, blank ones named after
            // the fields stand in for them.
            _sendUnitsDirection = _sendUnitsDirection ?? Points("_sendUnitsDirection");
            _sendUnitsReturnDirection = _sendUnitsReturnDirection ?? Points("_sendUnitsReturnDirection");
            _getUnitsDirection = _getUnitsDirection ?? Points("_getUnitsDirection");
            _getUnitsReturnDirection = _getUnitsReturnDirection ?? Points("_getUnitsReturnDirection");
            _attackBottomLeft = _attackBottomLeft ?? Points("_attackBottomLeft");
            _attackBottomRight = _attackBottomRight ?? Points("_attackBottomRight");
            _attackTopRight = _attackTopRight ?? Points("_attackTopRight");
            _attackTopLeft = _attackTopLeft ?? Points("_attackTopLeft");
            // A single position keeps only the one element of the array that Points returns.
            _positionBoat = _positionBoat ?? Points("_positionBoat")[0];
            _positionCapitanBoat = _positionCapitanBoat ?? Points("_positionCapitanBoat")[0];

            _attackDirections.Add(0, _attackBottomLeft);
            _attackDirections.Add(1, _attackBottomRight);
            _attackDirections.Add(2, _attackTopRight);
            _attackDirections.Add(3, _attackTopLeft);
        }

        /// <summary>
        /// Creates a new empty GameObject with the given name in the active scene and wraps its
        /// transform in a one-element array, so a path built here has exactly one point.
        /// </summary>
        private static Transform[] Points(string name)
        {
            return new[] { new GameObject(name).transform };
        }

        public Transform GetBoatPosition()
        {
            return _positionBoat;
        }

        public Transform GetCapitanBoatPosition()
        {
            return _positionCapitanBoat;
        }

        /// <summary>
        /// Returns the first waypoint of the send-return path, or null when that array is null or
        /// empty.
        /// </summary>
        public Transform GetStartReturnPositionAfterSendDonate()
        {
            if (_sendUnitsReturnDirection != null && _sendUnitsReturnDirection.Any())
            {
                return _sendUnitsReturnDirection[0];
            }

            return null;
        }

        /// <summary>
        /// Returns the first waypoint of the receive path, or null when that array is null or
        /// empty.
        /// </summary>
        public Transform GetStartPositionAfterGetDonate()
        {
            if (_getUnitsDirection != null && _getUnitsDirection.Any())
            {
                return _getUnitsDirection[0];
            }

            return null;
        }

        public override void Dispose()
        {
        }

        public Transform[] SendUnitDonateDirection()
        {
            return _sendUnitsDirection;
        }

        public Transform[] SendUnitReturnDonateDirection()
        {
            return _sendUnitsReturnDirection;
        }

        public Transform[] GetUnitDonateDirection()
        {
            return _getUnitsDirection;
        }
        
        public Transform[] GetUnitReturnDonateDirection()
        {
            return _getUnitsReturnDirection;
        }

        /// <summary>
        /// TryGetValue leaves tempArray null for any index other than 0 to 3, so an unknown boat
        /// index yields null rather than an exception.
        /// </summary>
        public Transform[] GetAttackDirectionByBoatIndex(int index)
        {
            Transform[] tempArray;
            _attackDirections.TryGetValue(index, out tempArray);
            return tempArray;
        }
    }
}
