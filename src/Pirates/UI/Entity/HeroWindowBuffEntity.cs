/*
 * Holds one buff row built by HeroBonusesMediator from a BuffRecord: raw ids and types, localized
 * names and a preformatted value string.
 */
using Pirates.Managers;
using Pirates.Types;

namespace Pirates.UI.Entity
{
    public class HeroWindowBuffEntity : OverrodeOperator
    {
        public int ID { get; set; }
        public GameObjectType gameObject { get; set; }
        public int BuffID { get; set; }
        public GameActionType ActionType { get; set; }
        public GameObjectType ActorType { get; set; }
        public BuffType BuffType { get; set; }
        /// <summary>
        /// BuffValue may be a running total. The mediator adds the rounded absolute values of every
        /// record that shares BuffID, so it can exceed any single record's value.
        /// </summary>
        public float BuffValue { get; set; }
        public string ActorTypeName { get; set; }
        public string BuffTypeName { get; set; }
        public BuffMathType BuffValueType { get; set; }
        public string FormatedValue { get; set; }
    }
}
