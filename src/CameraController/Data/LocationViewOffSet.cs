/*
 * Holds a set of camera boundary quads, each made of four corner positions, and exposes the
 * corners of one selected quad. Setting CurrentIndex picks that quad, and the four corner
 * properties read from it.
 */
using System;
using UnityEngine;
namespace CameraController.Data
{
    [Serializable]
    public struct LocationViewOffSet
    {
        [Serializable]
        public class Boundary
        {
            public Vector3 BottomLeft;
            public Vector3 BottomRight;
            public Vector3 UpLeft;
            public Vector3 UpRight;
        }

        public Boundary[] _borders;

        /// <summary>
        /// Defaults to zero, so the corners read the first boundary until CurrentIndex is set.
        /// </summary>
        private int _currentIndex;

        public Vector3 BottomLeft { get { return _borders[_currentIndex].BottomLeft; } }
        public Vector3 BottomRight { get { return _borders[_currentIndex].BottomRight; } }
        public Vector3 UpLeft { get { return _borders[_currentIndex].UpLeft; } }
        public Vector3 UpRight { get { return _borders[_currentIndex].UpRight; } }

        public int CurrentIndex
        {
            set
            {
                _currentIndex = value;
                // Keeps the index inside the array; with three borders, 5 becomes 2 and -1 becomes
                // 0.
                _currentIndex = Mathf.Clamp(_currentIndex, 0, _borders.Length - 1);
            }
        }
    }
}
