/*
 * Data record for one monster found by a navigator search, with health and display info.
 */
namespace Map
{
    public sealed class MapNpcNavigatorData : MapNavigatorData
    {
        public int Id;

        public int Level;

        public string Icon;

        public int Hp;

        public int MaxHp;
        
        public float LifeTimeTo;

        public string Name;
    }
}
