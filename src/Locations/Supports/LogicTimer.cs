/*
 * Keeps subscribers to its OnTick event in a listener list; Dispose removes every subscriber.
 */
using System;
using UnityEngine;
namespace Locations.Supports
{
    public class LogicTimer : IDisposable
    {
        private readonly OneListener _tickListener = new OneListener();
        public LogicTimer()
        {
        }

        public event Action OnTick
        {
            add { _tickListener.Add(value); }
            remove { _tickListener.Remove(value); }
        }

        public void Dispose()
        {
            _tickListener.RemoveAll();
        }
    }

}
