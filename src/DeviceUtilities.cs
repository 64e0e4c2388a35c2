/*
 * Wraps a native Android helper class, reached through AndroidJavaClass static calls, for device
 * and advertising identifiers, the install referrer, an on-screen keyboard and exit waiting, while
 * GetIDForVendor calls a statically linked native function instead. Keyboard state lives in static
 * fields: OpenKeyboard and HideKeyboard set them directly, and ReceiveMessage refreshes them from
 * native queries when event strings arrive. InitializeGameObject creates the single
 * DeviceUtilitiesEvent object whose ReceiveMessage forwards each string to the static
 * ReceiveMessage. Native failures are logged and turned into default results.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using Debug = UnityEngine.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;
using UnityEngine;

public class DeviceUtilities
{

	/// <summary>
	/// Keeps InitializeGameObject to one event object at a time, and is cleared when that object is
	/// destroyed.
	/// </summary>
	static bool _initializedGameObject;
	/// <summary>
	/// Cached keyboard state read by the public properties, set by OpenKeyboard and HideKeyboard
	/// and refreshed from native queries in ReceiveMessage.
	/// </summary>
	static bool _isShowingKeyboard;
	static bool _wasCanceledKeyboard;
	static string _keyboardCurrentText;
	/// <summary>
	/// Holds Time.unscaledTime of the last observed close, so Time.timeScale does not affect it.
	/// </summary>
	static float _timeCloseKeyboard;

	/// <summary>
	/// Entry points resolved from the statically linked native library rather than from the Android
	/// Java class.
	/// </summary>
	[DllImport("__Internal")]
	private static extern string _GetIDForVendor();
	
	[DllImport("__Internal")]
	private static extern string _GetIDForVendorSaved();
	
	[DllImport("__Internal")]
	private static extern bool _IsEnabledIDFA();
	
	[DllImport("__Internal")]
	private static extern string _GetIDFA();
	
	[DllImport("__Internal")]
	private static extern void _StartWaitingForExit();
	
	[DllImport("__Internal")]
	private static extern void _CancelWaitingForExit();
	
	[DllImport("__Internal")]
	private static extern string _GetBundleVersion();
	
	/// <summary>
	/// Subscribers of RECEIVE_GAID and REFERRER, which ReceiveMessage invokes when the matching
	/// event string arrives.
	/// </summary>
	static OneListener<bool, string> _receiveGAID = new OneListener<bool, string>();
	static OneListener<string>       _referrerListener   = new OneListener<string>();

	static string AndroidPacketName    = "com.jalvonor.deviceutilities.DeviceUtilities";
	static string DeviceId             = "DeviceId";
	static string RequestAdvertiseId   = "RequestAdvertiseId";
	static string isLimitAdTracking    = "isLimitAdTracking";
	static string GetGoogleAdvertiseId = "getGoggleAdvertiseId";
	static string GetErrorName         = "getError";

	public static event Action<bool, string> RECEIVE_GAID
	{
		add    { _receiveGAID.Add(value);      }
		remove { _receiveGAID.Remove(value);   }
	}

	public static event Action<string> REFERRER
	{
		add    { _referrerListener.Add(value);      }
		remove { _referrerListener.Remove(value);   }
	}

	public static string GetIDForVendor()
	{
		return _GetIDForVendor();
	}

	/// <summary>
	/// Returns the inverse of the native limit-ad-tracking flag, so native true (limited) gives
	/// false. After a logged exception it also returns false.
	/// </summary>
	public static bool IsEnabledIDFA()
	{
		try
		{
			var type = new AndroidJavaClass(AndroidPacketName);
	        
			return ! type.CallStatic< bool > (DeviceUtilitiesMethodNames.isLimitAdTracking);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][IsEnabledIDFA] Error = " + ex.StackTrace);
		}
		return false;
	}

	/// <summary>
	/// Returns the native advertising id string, or null after a logged exception.
	/// </summary>
	public static string GetIDFA()
	{
		try
		{
			var type = new AndroidJavaClass(AndroidPacketName);

			return type.CallStatic< string > (DeviceUtilitiesMethodNames.GetGoogleAdvertiseId);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetIDFA] Error = " + ex.StackTrace);
		}
		return null;
	}

	public static string GetDeviceId()
	{
		try
		{
			var type = new AndroidJavaClass(AndroidPacketName);
	        
			return type.CallStatic< string > (DeviceUtilitiesMethodNames.DeviceId);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
		}
		return null;
	}

	/// <summary>
	/// A null text or placeholder becomes empty before the native call, and the keyboard type is
	/// passed as its int enum value. The cached text and showing flag are set before the call, so
	/// the properties reflect the request at once, before any native change event arrives.
	/// </summary>
	public static void OpenKeyboard(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
	                                bool autocorrection = true, bool multiline = false, bool secure = false,
	                                bool alert = false, string textPlaceholder = "", int positionFromTop = 0)
	{
		try
		{
			InitializeGameObject();
			
			var type = new AndroidJavaClass(AndroidPacketName);

			if ( text == null )
				text = string.Empty;

			_keyboardCurrentText = text;
			_isShowingKeyboard   = true;


			if( textPlaceholder == null )
				textPlaceholder = string.Empty;

			type.CallStatic( DeviceUtilitiesMethodNames.OpenKeyboardKey, text, (int)keyboardType, autocorrection, multiline, secure, alert, textPlaceholder, positionFromTop );
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Returns the cached text, which only OpenKeyboard and event_change_text messages update, so
	/// it is not read from native on each access.
	/// </summary>
	public static string KeyboardCurrentText
	{
		get
		{
			return _keyboardCurrentText;
		}
	}

	/// <summary>
	/// Private native query used by ReceiveMessage to refresh the cache, returning null after a
	/// logged exception.
	/// </summary>
	private static string KeyboardCurrentTextNative
	{
		get
		{
			try
			{
				var type = new AndroidJavaClass(AndroidPacketName);

				return type.CallStatic< string > (DeviceUtilitiesMethodNames.KeyboardTextKey );
			}
			catch (Exception ex)
			{
				Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
			}
			return null;
		}
	}

	public static bool IsShowingKeyboard
	{
		get
		{
			return _isShowingKeyboard;
		}
	}

	/// <summary>
	/// Private native query for ReceiveMessage, returning false after a logged exception.
	/// </summary>
	private static bool IsShowingKeyboardNative
	{
		get
		{
			try
			{
				var type = new AndroidJavaClass(AndroidPacketName);

				return type.CallStatic< bool > (DeviceUtilitiesMethodNames.IsShowingKeyboardKey );
			}
			catch (Exception ex)
			{
				Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
			}
			return false;
		}
	}

	public static bool WasCanceledKeyboard
	{
		get
		{
			return _wasCanceledKeyboard;
		}
	}

	private static bool WasCanceledKeyboardNative
	{
		get
		{
			try
			{
				var type = new AndroidJavaClass(AndroidPacketName);

				return type.CallStatic< bool > (DeviceUtilitiesMethodNames.WasCanceledKeyboardKey );
			}
			catch (Exception ex)
			{
				Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
			}
			return false;
		}
	}

	/// <summary>
	/// Queried from native on every read rather than cached, and gives 0 after a failure.
	/// </summary>
	public static int KeyboardHeightAndroid
	{
		get
		{
			try
			{
				var type = new AndroidJavaClass(AndroidPacketName);

				return type.CallStatic< int > (DeviceUtilitiesMethodNames.KeyboardHeight  );
			}
			catch (Exception ex)
			{
				Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
			}
			return 0;
		}
	}

	public static string GetError()
	{
		try
		{
			var type = new AndroidJavaClass(AndroidPacketName);
			
			return type.CallStatic< string > (DeviceUtilitiesMethodNames.GetErrorName);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetError] Error = " + ex.StackTrace);
		}
		return null;
	}

	/// <summary>
	/// Creates the event object first so that an event_advertise_id message has a receiver to
	/// reach.
	/// </summary>
	public static bool RequestGoogleAdvertiseId()
	{
		try
		{
			InitializeGameObject();

			var type = new AndroidJavaClass(AndroidPacketName);
			
			return type.CallStatic< bool > (DeviceUtilitiesMethodNames.RequestAdvertiseId);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
		}
		return true;
	}

	public static void StartWaitingForExit()
	{
		try
		{
			var type = new AndroidJavaClass(AndroidPacketName);
			
			// The native call's bool result is discarded.
			type.CallStatic < bool > (DeviceUtilitiesMethodNames.StartWaitingForExit);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
		}
	}
	
	public static void CancelWaitingForExit()
	{
		try
		{
			var type = new AndroidJavaClass(AndroidPacketName);
			
			type.CallStatic < bool > (DeviceUtilitiesMethodNames.CancelWaitingForExit);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Reads Unity's Application.version and makes no native call.
	/// </summary>
	public static string GetBundleVersion()
	{
		return Application.version;
	}

	public static float TimeCloseKeyboard
	{
		get	{ return _timeCloseKeyboard; }
	}

	/// <summary>
	/// Updates the cache before the native call: showing becomes false, the canceled flag is set as
	/// given, and the close time becomes now.
	/// </summary>
	public static void HideKeyboard( bool wasCanceled ) 
	{
		try
		{
			_isShowingKeyboard		= false;
			_wasCanceledKeyboard	= wasCanceled;
			_timeCloseKeyboard	 	= Time.unscaledTime;
			var type = new AndroidJavaClass(AndroidPacketName);

			type.CallStatic( DeviceUtilitiesMethodNames.HideKeyboardKey, wasCanceled );
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetDeviceID] Error = " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Dispatches by exact string match, and each branch queries native state afresh. Unknown
	/// strings are ignored.
	/// </summary>
	public static void ReceiveMessage( string message )
	{
		if( message == "event_advertise_id" )
		{
			// Both values are queried at the moment of the event and passed to every subscriber.
			_receiveGAID.Invoke( IsEnabledIDFA(), GetIDFA() );
		}
		
		if( message == "event_change_show_keyboard" )
		{
			bool state = IsShowingKeyboardNative;

			// The close time is stamped only on a showing-to-hidden transition: cached true and
			// native false sets it, while an already false cache keeps the earlier time.
			if( _isShowingKeyboard && !state )	_timeCloseKeyboard = Time.unscaledTime;

			_isShowingKeyboard		= state;
			_wasCanceledKeyboard	= WasCanceledKeyboardNative;
		}

		if( message == "event_change_text" )
		{
			_keyboardCurrentText = KeyboardCurrentTextNative;
		}

		if( message == "referrer" )
		{
			_referrerListener.Invoke( GetReferrer() );
		}

	}

	public static string GetReferrer()
	{
		try
		{
			var type = new AndroidJavaClass(AndroidPacketName);
			
			return type.CallStatic< string > (DeviceUtilitiesMethodNames.Referrer);
		}
		catch (Exception ex)
		{
			Debug.LogError ("[DeviceUtilities][GetReferrer] Error = " + ex.StackTrace);
		}
		return null;
	}


	/// <summary>
	/// Does nothing while the object exists. The DESTROY handler clears the flag, so a later call
	/// builds a new object if the old one was destroyed, for example by a scene load.
	/// </summary>
	public static void InitializeGameObject()
	{
		if (_initializedGameObject) {
			return;
		}
		
		_initializedGameObject = true;
		GameObject deviceUtilitiesEventGameObject = new GameObject("DeviceUtilities");
		
		deviceUtilitiesEventGameObject.AddComponent< DeviceUtilitiesEvent >().DESTROY += ()=>{
			_initializedGameObject = false;
		};
	}
}

/// <summary>
/// Unity component that receives string messages through its public ReceiveMessage method and
/// forwards them to DeviceUtilities.ReceiveMessage.
/// </summary>
public class DeviceUtilitiesEvent : MonoBehaviour
{
	public event Action DESTROY;
	
	public void ReceiveMessage (string message)
	{
		DeviceUtilities.ReceiveMessage(message);
	}

	/// <summary>
	/// On Android, pausing the app closes the keyboard and marks it canceled.
	/// </summary>
	void OnApplicationPause( bool pause )
	{
		if ( pause && Application.platform == RuntimePlatform.Android )
			DeviceUtilities.HideKeyboard( true );
	}
	
	/// <summary>
	/// Notifies DeviceUtilities so that the next InitializeGameObject recreates this object.
	/// </summary>
	void OnDestroy()
	{
		DESTROY.SafeInvoke();
	}
}
