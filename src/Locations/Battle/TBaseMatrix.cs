/*
 * Wraps a two-dimensional array whose size is fixed at construction. Cells are read and written by
 * x and y, Reset returns every cell to the type's default value, and enumeration visits the cells
 * with y varying fastest.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Locations.Battle
{
    public class TBaseMatrix<T> : IEnumerable<T>
    {
        private readonly T[,] _matrix;

        public readonly int SizeX;
        public readonly int SizeY;

        public TBaseMatrix(int x, int y)
        {
            _matrix = new T[x, y];
            SizeX = x;
            SizeY = y;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _matrix.GetEnumerator();
        }

        public virtual void Reset()
        {
            Array.Clear(_matrix, 0, _matrix.Length);
        }

        /// <summary>
        /// An x or y outside the sizes makes the array throw IndexOutOfRangeException.
        /// </summary>
        public virtual T this [int x, int y] { get { return _matrix[x, y]; } set { _matrix[x, y] = value; } }

        public int Length
        {
            get { return _matrix.Length; }
        }

        public int GetLength(int dimension)
        {
            return _matrix.GetLength(dimension);
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (T item in _matrix)
                yield return item;
        }
    }
}
