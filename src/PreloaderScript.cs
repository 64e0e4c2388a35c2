/*
 * Records start times when the component is constructed. In Awake it chooses a server host and
 * port and opens a TCP connection to it, and in Start it begins loading LevelToLoad
 * asynchronously. The host and port start from the inspector defaults, are replaced by the
 * predprod and then the production configuration when those defines are on, and finally by values
 * stored in PlayerPrefs.
 */
using UnityEngine;
using Common.Utilities;
using Integration.CrashAnalitics;
using Locations.Logics;
using Net;
using Utilities;
using Logger = Common.Utilities.Logger;

public class PreloaderScript: MonoBehaviour
{
    public string LevelToLoad;
    public long ApplicationStartTime;

    private AsyncOperation asyncOperation;

    public string DeveloperHost = "127.0.0.1";
    public int DeveloperPort = 8080;

    public PreloaderScript()
    {
        ApplicationStartTime = TimeManager.ApplicationStartTime;
        AnalyticHelper.TimeStart = JalvoNor.Utilities.Utility.CurrentTimeInMilliseconds;
    }
    
    void Awake()
    {
        Logger.Log("PreloaderScript Awake");
        
        TCPSocketConnection connection = new TCPSocketConnection(2097152);

        #region Testing servers

        if (Defines.PREDPROD)
        {
            DeveloperHost = Constants.Configuration.PredprodHost;
            DeveloperPort = Constants.Configuration.PredprodPort;

            if (Application.isEditor)
                Debug.Log("[TCPSocketConnection][Connect] test connection replace on predprod host and port.");
        }

        // Checked after predprod, so when both defines are on, the production host and port win.
        if (Defines.PRODUCTION)
        {
            DeveloperHost = Constants.Configuration.ProductionHost;
            DeveloperPort = Constants.Configuration.ProductionPort;

            if (Application.isEditor)
                Debug.Log("[TCPSocketConnection][Connect] test connection replace on production host and port.");
        }

        // Stored PlayerPrefs values override both the inspector defaults and any define-selected
        // server; host and port are overridden independently.
        if (PlayerPrefs.HasKey(Constants.GameConstants.HostKey))
        {
            DeveloperHost = PlayerPrefs.GetString(Constants.GameConstants.HostKey);
        }

        if (PlayerPrefs.HasKey(Constants.GameConstants.PortKey))
        {
            DeveloperPort = PlayerPrefs.GetInt(Constants.GameConstants.PortKey);
        }
        #endregion

        Logger.Log("Connecting to: " + DeveloperHost + ":" + DeveloperPort);
        // The connection is opened in Awake, before Start begins loading the level.
        connection.Connect(DeveloperHost, DeveloperPort);

    }

    void Start()
    {
        Logger.Log("PreloaderScript Start");
        asyncOperation = Application.LoadLevelAsync(LevelToLoad);
    }
}
