/*
 * Holds the ordered rows of the clan assaults window; the list instance is fixed and only its
 * contents change.
 */
using System.Collections.Generic;

using Core;

namespace Pirates.UI.Models
{
    public sealed class AssaultsClanWindowModel : Observable
    {
        public readonly List<AssaultClanModel> Assaults;

        public AssaultsClanWindowModel()
        {
            Assaults = new List<AssaultClanModel>();
        }
    }
}
