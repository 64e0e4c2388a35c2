/*
 * A Unity component that exposes inspector-set host, port, auto-connect flag and developer id
 * through read-only properties; Awake may replace the id with a random one.
 */
using UnityEngine;

namespace Net
{
	public class PiratesNetConnectionSettingsProvider : MonoBehaviour, INetConnectionSettingsProvider
	{
		[SerializeField] private string _host;
		[SerializeField] private int _port;
		[SerializeField] private bool _autoConnect;

		// debug
		[SerializeField] private bool _useRandomDeveloperId;
		[SerializeField] private string _developerId;

		void Awake()
		{
			// Random.Range with int bounds excludes the maximum, so the id becomes a string from
			// "0" to "100499".
			if(_useRandomDeveloperId)
				_developerId = UnityEngine.Random.Range(0, 100500).ToString();
		}
		
		public string Host
		{
			get { return _host; }
		}

		public int Port
		{
			get { return _port; }
		}

		public bool AutoConnect
		{
			get { return _autoConnect; }
		}

		public string Id
		{
			get { return _developerId; }
		}
	}
}
