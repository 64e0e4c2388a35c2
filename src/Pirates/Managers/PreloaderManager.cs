/*
 * Exposes preloader state through two callbacks and an open flag, all settable only from within
 * this assembly. It also provides activation, base-info loading and four cloud-display overloads
 * taking nothing, an object, an Action<object> or an Action.
 */
namespace Pirates.Managers
{
    using Constants;
    using MVC;
    using Net;
    using Pirates;
    using Types;
    using System;
    using UI;
    using UnityEngine;
    using Injection;
    using Locations;
    using Tasks;
    using Managers;
    using global::Managers;

    public class PreloaderManager : Manager
    {
        public PreloaderManager()
        {
        }

        /// <summary>
        /// Both callbacks stay null until assigned, so callers invoking them need a null check.
        /// </summary>
        public Action OnCloudsOpen { get; internal set; }
        public Action OnFirstPreloaderEnd { get; internal set; }
        public bool IsPreloaderOpen { get; internal set; }

        internal void SetActive(bool v)
        {
        }

        internal void LoadingBaseInfo()
        {
        }

        internal void ShowClouds(object p)
        {
        }

        internal void ShowClouds()
        {
        }

        internal void ShowClouds(Action<object> p)
        {
        }

        internal void ShowClouds(Action delayedLoading)
        {
        }
    }
}
