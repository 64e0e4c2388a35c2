/*
 * Holds one shop item's label, index, type, id and price. ToString prints the id and type in
 * braces, as in {12:type}.
 */
using Pirates;
using Types;

namespace Pirates.Records
{
    public class ItemShopRecord
    {
        public string label;
        public int index;
        public string type;
        public int id;
        public int price;

        public override string ToString()
        {
            return "{" + this.id + ":" + this.type + "}";
        }
    }
}
