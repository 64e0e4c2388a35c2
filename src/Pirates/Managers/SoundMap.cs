/*
 * An empty class whose only member is a parameterless constructor; it holds no data.
 */
using Common;
using Injection;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Managers
{
    public class SoundMap {
        public SoundMap () {
        }
    }
}
