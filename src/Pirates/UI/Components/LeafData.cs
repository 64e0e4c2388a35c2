/*
 * Holds one leaf's display fields, its connection markers and its layout slot (row, row size,
 * position in row).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Components
{
    public class LeafData : IEquatable<LeafData>
    {
        public int id;
        public string cathegory;
        public int level;
        public bool enabled;
        public string name; 
        public int maxLevel;
        public AsyncSprite image;
        public AsyncSprite icon;
		public bool showIcon;
        public List<ConnectionLinesType> connectionLines;
        public List<ConnectionDotsType> connectionDots;


        public int rowIndex;
        public int countInRow;
        public PositionInRow positionInRow;

        public override bool Equals(object obj)
        {
            return Equals(obj as LeafData);
        }

        /// <summary>
        /// Two leaves are equal when they have the same countInRow and positionInRow. Id, rowIndex,
        /// level and name play no part, so leaves with different ids can compare equal.
        /// </summary>
        public bool Equals(LeafData other)
        {
            if (other == null) return false;
            return (this.countInRow.Equals(other.countInRow) && this.positionInRow == other.positionInRow);
        }
        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }
    }
}
