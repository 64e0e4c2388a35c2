/*
 * Plain data record holding an item id, a count and a countType value.
 */
using System;

namespace Records.Initialization
{
    public class CreateItemRecord
    {
        public Int32 id;
        public Int32 count;
        public Int32 countType;
    }
}
