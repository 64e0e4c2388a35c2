/*
 * Scene component that holds a connection background type, editable in the Inspector and through
 * ConnectionType, plus a Used flag; Dispose clears only Used and leaves the type as it is.
 */
using System;
using Pirates.UI.Components;
using UnityEngine;

namespace Pirates.UI.Views
{
    public class ResearchConnectionView : MonoBehaviour, IDisposable
    {
        [SerializeField] 
        private ConnectionBackgroundType _type;

        public ConnectionBackgroundType ConnectionType
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool Used { get; set; }

        public void Dispose()
        {
            Used = false;
        }
    }
}
