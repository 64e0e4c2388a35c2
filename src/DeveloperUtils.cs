/*
 * Reconnects the network with a developer flag: it disposes the injected cache, sets
 * NetConnection.IsDeveloperConnect from intproperty, clears stored data only when that value is
 * non-zero, then closes and reopens the connection to the same host and port.
 */
using UnityEngine;
using Injection;
using Common.Utilities;
using Pirates.Managers;
using Logger = Common.Utilities.Logger;

public class DeveloperUtils : MonoBehaviour 
{
	public  Net.NetConnection   NetConnection;
	[Inject] CacheManager _cacheManager; 
	[Inject] StorageDataManager _storageDataManager;

	public void ConnectToDeveloper(){
        _cacheManager.Dispose();
        int intproperty = 0;
        NetConnection.IsDeveloperConnect = !( intproperty == 0 );
        Logger.Log("Connect as developer = " + NetConnection.IsDeveloperConnect + " deviceId = " + intproperty );
        if (intproperty != 0) {
            _storageDataManager.Clear();
        }
        NetConnection.Close();
        NetConnection.Connect(NetConnection.Host, NetConnection.Port);
	}
}
