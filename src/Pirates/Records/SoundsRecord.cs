/*
 * An id and value string pair for one sound, with an empty constructor and one that sets both
 * fields. ToString renders it as {id:value}.
 */
using Pirates;
using Types;


namespace Pirates.Records
{
    public class SoundsRecord
    {
        public string id;
        public string value;

        public SoundsRecord()
        {
        }

        public SoundsRecord(string setId, string setValue)
        {
            this.id = setId;
            this.value = setValue;
        }

        public override string ToString()
        {
            return "{" + id + ":" + value + "}";
        }
    }
}
