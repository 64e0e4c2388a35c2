/*
 * Converts between logical field coordinates (x, y on the field plane) and Unity world positions
 * using one transform matrix and its inverse. The matrices are built from a start point, a uniform
 * cell size and a rotation about the vertical axis. The constructor only stores these values and
 * Indentity builds the matrices, so Indentity has to run before any conversion.
 */
using UnityEngine;

namespace Locations
{
    public class CoordinateConverter
    {
        private Vector3 _fieldStartPoint;
        private float _cellSize;
        private float _locationRotation;
        private Matrix4x4 _matrixLogicToWorl;
        private Matrix4x4 _matrixWorldToLogic;

        public CoordinateConverter(Vector3 fieldStartPoint, float cellSize, float locationRotation)
        {
            _fieldStartPoint = fieldStartPoint;
            _cellSize = cellSize;
            _locationRotation = locationRotation;
            
            Rotation = _locationRotation;
        }

        public float Rotation { get; private set; }
        
        public float CellSize
        {
            get { return _cellSize; }
        }
        
        public void Indentity(Vector3 fieldStartPoint, float cellSize, float locationRotation)
        {
            _fieldStartPoint = fieldStartPoint;
            _cellSize = cellSize;
            _locationRotation = locationRotation;
            Rotation = _locationRotation;

            // Logic-to-world scales by cell size, then rotates about Y, then offsets by the start
            // point. With start (10,0,5), cell size 2 and rotation 0, logic (3,4) becomes (6,0,8)
            // and then (16,0,13).
            _matrixLogicToWorl = Matrix4x4.TRS(_fieldStartPoint, Quaternion.Euler(0, _locationRotation, 0),
                new Vector3(_cellSize, _cellSize, _cellSize));
            _matrixWorldToLogic = Matrix4x4.Inverse(_matrixLogicToWorl);
        }

        public Vector3 LogicToGameWorldPoint(PointF point)
        {
            var logicPoint = new Vector3(point.x, 0, point.y);
            return _matrixLogicToWorl.MultiplyPoint(logicPoint);
        }

        /// <summary>
        /// When result is passed it is written into, so callers can reuse one PointF; the world
        /// height is dropped.
        /// </summary>
        public PointF GameWorldPoingToLogic(Vector3 position, PointF result = null)
        {
            if (result == null)
            {
                result = new PointF(0, 0);
            }

            var resultAsVector = _matrixWorldToLogic.MultiplyPoint(position);
            return result.SetTo(resultAsVector.x, resultAsVector.z);
        }

        public float LogicToGameWorldDistance(float distance)
        {
            // Rotation and offset keep lengths, so this equals distance times cell size: 3 cells
            // at size 2 give 6.
            return Vector3.Distance(LogicToGameWorldPoint(PointF.Zero), LogicToGameWorldPoint(new PointF(distance, 0)));
        }
    }
}
