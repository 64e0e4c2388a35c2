using Common;
using Injection;
using Pirates.Types;
using UnityEngine;
using Pirates.Common;

namespace Pirates.Managers
{
    /// <summary>
    /// An empty type with no members.
    /// </summary>
    public class SoundMap {
        public SoundMap () {
        }
    }
}
