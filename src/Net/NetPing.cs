/*
 * Checks repeatedly whether a Unity Ping to _pingAddress succeeds, as a MonoBehaviour. Awake looks
 * at the platform's reachability, and Update then drives a cycle: while a ping is in flight it
 * waits for the result or for MaxPing seconds, and between pings it counts down DelayTime before
 * starting the next one. Results land in InternetAvailable, OutOfPing and Ping, and OutMaxPing is
 * raised only when a ping times out.
 */
using System;
using UnityEngine;
using Common.Utilities;
using Ping = UnityEngine.Ping;

namespace Net
{
    public class NetPing : MonoBehaviour
    {
        private bool _internetAvailable;
        private bool _internetOutOfPing;
        private bool _allowCarrierDataNetwork;

        [SerializeField]
        private string _pingAddress = "8.8.8.8";

        public float DelayTime = 5f;
        public float MaxPing = 5f;

        private Ping _ping;
        private float _pingStartTime;
        /// <summary>
        /// Last successful round-trip in milliseconds; it is -1 until the first success, and
        /// failures leave the previous value in place.
        /// </summary>
        private int _pingTime = -1;
        /// <summary>
        /// Seconds left before the next ping. It starts at 0, so when Awake does not start a ping,
        /// the first Update does.
        /// </summary>
        private float _delayTime;
        private readonly OneListener _outMaxPingListener = new OneListener();
        public event Action OutMaxPing
        {
            add { _outMaxPingListener.Add(value);}
            remove { _outMaxPingListener.Remove(value); }
        }

        public int Ping
        {
            get { return _pingTime; }
        }

        public bool InternetAvailable
        {
            get { return _internetAvailable; }
        }

        public bool OutOfPing
        {
            get { return _internetOutOfPing; }
        }

        public float RemainingTimeToNextPing
        {
            get { return _delayTime; }
        }

        void Awake()
        {
            bool isMobileReachable;

            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    isMobileReachable = true;
                    break;

                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    // Carrier data counts as reachable only when _allowCarrierDataNetwork is true.
                    isMobileReachable = _allowCarrierDataNetwork;
                    break;

                default:
                    isMobileReachable = false;
                    break;
            }

            if (!isMobileReachable)
            {
                OnInternetIsNotAvailable();
                return;
            }

            StartPing();
        }

        private void StartPing()
        {
            // Destroying any ping still running keeps at most one alive; both paths reset the
            // countdown to DelayTime.
            StopPing();
            _delayTime = DelayTime;
            _ping = new Ping(_pingAddress);
            _pingStartTime = Time.time;
        }

        private void StopPing()
        {
            _delayTime = DelayTime;
            if (_ping != null)
            {
                _ping.DestroyPing();
                _ping = null;
            }
        }

        void Update()
        {
            if (_ping != null)
            {
                if (_ping.isDone)
                {
                    int pingTime = _ping.time;
                    StopPing();
                    // A negative time counts as failure: marked unavailable, but not as a timeout,
                    // so OutMaxPing is not raised.
                    if (pingTime < 0)
                        OnInternetIsNotAvailable();
                    else
                        OnInternetAvailable(pingTime);
                    return;
                }

                // The timeout uses scaled Time.time while the countdown uses unscaled time. With
                // DelayTime and MaxPing both at 5, a silent host is given up 5 s after the ping
                // starts, and the next ping begins 5 s after that.
                if (Time.time - _pingStartTime > MaxPing)
                {
                    StopPing();
                    OnInternetIsNotAvailable(true);
                    return;
                }
            }
            else
            {
                _delayTime -= Time.unscaledDeltaTime;
                if (_delayTime <= 0)
                {
                    StartPing();
                }
            }
        }

        private void OnInternetIsNotAvailable(bool outOfTime = false)
        {
            _internetAvailable = false;
            _internetOutOfPing = outOfTime;

            if(outOfTime)
                OnPingOut();
        }

        private void OnInternetAvailable(int ping)
        {
            _pingTime = ping;
            _internetAvailable = true;
            _internetOutOfPing = false;
        }

        private void OnPingOut()
        {
            _outMaxPingListener.Invoke();
        }
    }
}
