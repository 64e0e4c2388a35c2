/*
 * Holds the apply callback and an optional cancel callback for the peace treaty window. Apply and
 * Cancenl each run their callback, and do nothing when it is null; the cancel callback is null
 * when omitted.
 */
using System;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class MapPeaceTreatyWindowData : WindowData
    {
        readonly Action _apply;

        readonly Action _cancel;

        public MapPeaceTreatyWindowData(Action apply, Action cancel = null)
        {
            _apply = apply;
            _cancel = cancel;
        }

        public void Apply()
        {
            if (_apply != null) _apply();
        }

        public void Cancenl()
        {
            if (_cancel != null) _cancel();
        }
    }
}
