namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The action of a system message that the clan seized a place of power: opens the world map.
    /// </summary>
    public class ActionOpenMapPlaceOfPower : ActionBase
    {
        public override bool Do()
        {
            AddAction(new ActionOpenWorld());
            return true;
        }
    }
}
