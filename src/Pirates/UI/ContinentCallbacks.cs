/*
 * Declares MapChooseIslandWindowCallback, a delegate that takes no arguments and returns nothing.
 */
using Pirates.UI.Entity;
using Pirates.UI.Components;

namespace Pirates.UI
{
    public delegate void MapChooseIslandWindowCallback();
}
