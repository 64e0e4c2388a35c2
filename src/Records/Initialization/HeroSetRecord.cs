/*
 * Plain data record pairing a hero set id with its name.
 */
namespace Records.Initialization
{
    public class HeroSetRecord
    {
        public int id;
        public string name;       
    }
}
