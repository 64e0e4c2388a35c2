/*
 * Mediator for the world map view that is also its context. Mediate forwards the view's CLICK to
 * this mediator's CLICK subscribers, installs the view and itself, and initializes the installed
 * managers. It then runs any navigation queued while no view was set. NavigateTo moves the camera
 * to an island cell, and waits until the island loads when it is not loaded yet. UnMediate unhooks
 * the click, drops queued navigations and disposes the context.
 */
using System;
using MVC.Mediator;
using UnityEngine;
using Utilities;

namespace Map
{
    public class MapWorldMediator : MapWorldContext, IMapMediator<MapWorldView>
    {
        private readonly OneListener<Vector3> _clickListener = new OneListener<Vector3>();
        private readonly QueueExecuter _queueExecuter = new QueueExecuter();

        public MapWorldMediator(Context.IContext parent)
            : base(parent)
        {
        }

        public event Action<Vector3> CLICK
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        public void Mediate(object value)
        {
            // Subscribers to this mediator's CLICK, such as MapViewWorldSelectedItemManager,
            // receive the view's clicks through _clickListener.
            Target.CLICK += _clickListener.Invoke;
            Install(Target);
            Install(this);
            Initialize();
            // Navigations queued while Target was null run here, after the view and the managers
            // are installed and initialized.
            _queueExecuter.ExecuteNow();
            Mediated.SafeInvoke();
        }

        public void UnMediate()
        {
            Target.CLICK -= _clickListener.Invoke;
            // Navigations still queued are dropped and never run.
            _queueExecuter.Clear();
            Dispose();
        }

        public MapWorldView Target { get; set; }
        public Action Mediated;

        /// <summary>
        /// Without the flag, the camera moves immediately.
        /// </summary>
        public void NavigateTo(int serverId)
        {
            NavigateTo(serverId, true);
        }
        
        public void NavigateTo(int serverId, bool immediately)
        {
            Action navigate = () =>
            {
                // The cell is looked up when the action runs, not when NavigateTo is called, so a
                // deferred navigation uses the cells present after initialization.
                var cellView = this.Get<MapViewWorldManager>().Get(serverId);
                if (cellView.Loaded)
                {
                    Target.MoveCameraTo(cellView.GetWorldPosition(), immediately);
                }
                else
                {
                    // If the island is not loaded yet, the camera moves once it loads, and the
                    // handler is removed then. A load that yields a null view leaves the camera
                    // where it is.
                    Action<ViewLoader> moveOnLoad = null;
                    moveOnLoad = (sender) =>
                    {
                        if (sender.View != null && Target != null)
                        {
                            cellView.VIEW_UPDATED -= moveOnLoad;
                            Target.MoveCameraTo(cellView.GetWorldPosition(), immediately);
                        }
                    };
                    cellView.VIEW_UPDATED += moveOnLoad;
                }
            };

            // With no view yet, the navigation is queued for Mediate to run.
            if (Target == null)
            {
                _queueExecuter.Enqueue(navigate);
            }
            else
            {
                navigate();
            }
        }
    }
}
