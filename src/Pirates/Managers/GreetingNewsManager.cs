/*
 * Keeps a persisted flag for whether the greeting should be shown and builds the greeting image
 * address from design data and the player's language. Read reports the greeting as viewed to the
 * server and clears the flag.
 */
using Injection;
using Managers;
using Pirates.Records;
using UnityEngine;

namespace Pirates.Managers {
public class GreetingNewsManager : Manager
{
	[Inject]
	private DesignData _designData;
	[Inject]
	private PlayerProfile _playerProfile;
	[Inject]
	public global::Net.ServerRequestManager _serverRequestManager;
	[Inject]
	private StorageDataManager _storageDataManager;
	private bool _active = false;

	public bool Active
	{
		get
		{
			// A stored value wins over the cached field; when no key exists, the last value set in
			// memory is returned.
			if(_storageDataManager.Has(Constants.StorageDataKeys.ShowGreeting))
				_active = _storageDataManager.Get(Constants.StorageDataKeys.ShowGreeting, false);
			return _active;
		}
		set
		{
			_active = value;
			// A true flag is stored, while false removes the key instead of storing false.
			if(_active)
			{
				_storageDataManager.Set(Constants.StorageDataKeys.ShowGreeting, _active);
			}
			else if(_storageDataManager.Has(Constants.StorageDataKeys.ShowGreeting))
			{
				_storageDataManager.Delete(Constants.StorageDataKeys.ShowGreeting);
			}
		}
	}

	public int Id
	{
		get
		{
			return -1;
		}
	}

	public string Url
	{
		get
		{
			var designationsRecordMap = _designData.DesignationRecordMap;
			// The address is the image_url value, then the player's language, a slash and the
			// greeting_image value.
			if(designationsRecordMap == null)
				return string.Empty;
			else
				return designationsRecordMap.GetDesignationById("image_url").value + _playerProfile.PlayerInfo.Language + '/' +
					   designationsRecordMap.GetDesignationById("greeting_image").value;
		}
	}

	public void Read()
	{
		_serverRequestManager.greetingViewed();
		Active = false;
	}

	protected override void Initialize()
	{
		// Goes through the setter, so a stored false is deleted rather than kept.
		if(_storageDataManager.Has(Constants.StorageDataKeys.ShowGreeting))
			Active = _storageDataManager.Get(Constants.StorageDataKeys.ShowGreeting, false);
	}

	public override void Dispose () {
		
	}
}
}
