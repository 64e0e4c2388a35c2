using System;

namespace MVC.Unity
{
    /// <summary>
    /// One recorded field or property value of a component in a StateInfo.
    /// </summary>
    [Serializable]
    public class StateMember
    {
        public string Name;
        public object Value;

        public StateMember Copy()
        {
            return new StateMember { Name = Name, Value = Value };
        }
    }
}
