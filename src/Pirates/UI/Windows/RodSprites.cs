/*
 * Pairs the back and front sprites of one rod; GerbMediator compares both to find a rod's index.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class RodSprites
    {
        public AsyncSprite RodBack;
        public AsyncSprite RodFront;

        public RodSprites()
        {
        }
        
        public RodSprites(AsyncSprite rodBack, AsyncSprite rodFront)
        {
            RodBack = rodBack;
            RodFront = rodFront;
        }
    }
}
