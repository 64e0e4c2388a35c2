/*
 * Decides whether the running client is new enough for a version string sent by the server.
 */
using UnityEngine;

namespace Pirates.Utilities 
{
    public class ClientVersionUtilites 
    {
        public static bool CheckVersion(string serverVersionString)
        {
            // A null or empty server version accepts any client.
            if(string.IsNullOrEmpty(serverVersionString)) return true;

            // Only mobile clients are compared; on every other platform the check passes.
            if (Application.isMobilePlatform)
            {
                var currentClientVersion = Version;

                // A malformed server string throws here instead of returning false.
                var serverVersion = new System.Version(serverVersionString);
                int result = currentClientVersion.CompareTo(serverVersion);
                // Client 1.2.0 against server 1.3 gives -1 and is rejected.
                if (result == -1) return false;
            }
            return true;
        }

        public static System.Version Version
        {
            get { return new System.Version(VersionString); }
        }

        public static string VersionString
        {
            get
            {
                // Android reads Application.version, other mobile platforms ask DeviceUtilities,
                // and anything else reports 0.0.0.
                if (Application.isMobilePlatform)
                {
                    switch (Application.platform)
                    {
                        case RuntimePlatform.Android:
                            return Application.version;
                    }
                    return DeviceUtilities.GetBundleVersion();
                }
                return "0.0.0";
            }
        }
    }
}
