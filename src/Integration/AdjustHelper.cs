/*
 * Keeps per-platform token strings and a name-to-token map for event tracking. TrackEvent and
 * InitDictionary have empty bodies, so calling them has no effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Injection;


using Utilities;

using Managers;


namespace Integration
{
    public class AdjustHelper
    {
        private static readonly String AndroidToken = "YOUR_ADJUST_ANDROID_TOKEN";
        private static readonly String iOSToken = "YOUR_ADJUST_IOS_TOKEN";

        private Dictionary<string, string> _tokens = new Dictionary<string, string>();

        public void TrackEvent(string eventName)
        {    
        }
       
        private void InitDictionary()
        {

        }
    }
}
