/*
 * A single titled value with an optional icon, used for item parameters.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class DescriptionThingParamEntity
    {
        public string Title { get; set; }

        public string Value { get; set; }

        public AsyncSprite IconSprite { get; set; }
}
}
