namespace Locations.Battle
{
    public class TTargetInfo
    {

        public TActorType TargetType;
        public int TargetId;

        public TTargetInfo()
        {
            Reset();
        }

        public void Reset()
        {
            TargetType = TActorType.atNone;
            TargetId = -1;
        }

        public int Hash
        {
            // Sum of type and id, so different pairs can give the same value.
            get { return (int)TargetType + TargetId; }
        }
    }
}
