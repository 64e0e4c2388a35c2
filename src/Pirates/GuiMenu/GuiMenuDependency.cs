/*
 * A plain holder for game states, a building id, a mediator type and a prefab path.
 */
using System;
using System.Collections.Generic;
using MVC;
using Locations;
using MVC.Mediator;
namespace Pirates.GuiMenu
{
    public class GuiMenuDependency
    {
        public HashSet<State>   States;
        public Int32            BuildingId;
        public Type             Mediator;
        public String           PrefabPath;
    }
}
