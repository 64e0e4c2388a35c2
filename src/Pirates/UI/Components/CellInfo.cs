/*
 * Pairs an id with a CellState; Clone returns a new instance carrying the same two values.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Pirates.UI.Components
{
    public class CellInfo
    {
        public int id;
        public CellState state;

        public CellInfo Clone()
        {
            return new CellInfo()
            {
                state = this.state,
                id = this.id
            };
        }
    }
}
