/*
 * Holds the signed-in player's profile and clan data for the UI. Most setters store a value and
 * raise the matching event only when the value actually changes, so setting the same value again
 * is silent. Some fields are plain storage with no event, and Reset and UpdateClanStatus write
 * fields directly, bypassing events. CreateTime keeps ticking locally from the moment it was last
 * set, and the two chat texts fall back to localized strings when given empty input.
 */
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Pirates.UI;
using Net;
using UnityEngine;

[System.Serializable]
public class PlayerInfo
{
	[Inject]
	private LocalizationManager _localizationManager;

	/// <summary>
	/// Each event's add and remove simply forward to its own OneListener; the matching setter
	/// invokes it.
	/// </summary>
	private readonly OneListener<string> _userNameListener = new OneListener<string>();

	public event System.Action<string> USER_NAME
	{
		add { _userNameListener.Add(value); }
		remove { _userNameListener.Remove(value); }
	}

	private readonly OneListener<int> _userIdListener = new OneListener<int>();

	public event System.Action<int> USER_ID
	{
		add { _userIdListener.Add(value); }
		remove { _userIdListener.Remove(value); }
	}

	private readonly OneListener<string> _clanNameListener = new OneListener<string>();

	public event System.Action<string> CLAN_NAME
	{
		add { _clanNameListener.Add(value); }
		remove { _clanNameListener.Remove(value); }
	}

	private readonly OneListener<int> _clanIdListener = new OneListener<int>();

	public event System.Action<int> CLAN_ID
	{
		add { _clanIdListener.Add(value); }
		remove { _clanIdListener.Remove(value); }
	}

	private readonly OneListener<int> _clanStatusListener = new OneListener<int>();

	public event System.Action<int> CLAN_STATUS
	{
		add { _clanStatusListener.Add(value); }
		remove { _clanStatusListener.Remove(value); }
	}

	private readonly OneListener<int> _clanShieldListener = new OneListener<int>();

	public event System.Action<int> CLAN_SHIELD
	{
		add { _clanShieldListener.Add(value); }
		remove { _clanShieldListener.Remove(value); }
	}

	private readonly OneListener<string> _clanIconListener = new OneListener<string>();

	public event System.Action<string> CLAN_ICON
	{
		add { _clanIconListener.Add(value); }
		remove { _clanIconListener.Remove(value); }
	}

	private readonly OneListener<int> _levelListener = new OneListener<int>();

	public event System.Action<int> LEVEL
	{
		add { _levelListener.Add(value); }
		remove { _levelListener.Remove(value); }
	}

	private readonly OneListener<int> _experienceListener = new OneListener<int>();

	public event System.Action<int> EXPERIENCE
	{
		add { _experienceListener.Add(value); }
		remove { _experienceListener.Remove(value); }
	}

	private readonly OneListener<string> _languageListener = new OneListener<string>();

	public event System.Action<string> LANGUAGE
	{
		add { _languageListener.Add(value); }
		remove { _languageListener.Remove(value); }
	}

	private readonly OneListener<int> _ratingListener = new OneListener<int>();

	public event System.Action<int> RATING
	{
		add { _ratingListener.Add(value); }
		remove { _ratingListener.Remove(value); }
	}

	private readonly OneListener<int> _starsListener = new OneListener<int>();

	public event System.Action<int> STARS
	{
		add { _starsListener.Add(value); }
		remove { _starsListener.Remove(value); }
	}

	private readonly OneListener<string> _unitsRequestTextListener = new OneListener<string>();

	public event System.Action<string> UNIT_REQUEST_TEXT
	{
		add { _unitsRequestTextListener.Add(value); }
		remove { _unitsRequestTextListener.Remove(value); }
	}

	private readonly OneListener<string> _shareReportTextListener = new OneListener<string>();

	public event System.Action<string> SHARE_REPORT_TEXT
	{
		add { _shareReportTextListener.Add(value); }
		remove { _shareReportTextListener.Remove(value); }
	}

	private readonly OneListener<int> _premiumTimeChange = new OneListener<int>();

	public event System.Action<int> PREMIUM
	{
		add { _premiumTimeChange.Add(value); }
		remove { _premiumTimeChange.Remove(value); }
	}

	private readonly OneListener<int> _createTimeListener = new OneListener<int>();

	public event System.Action<int> CREATE_TIME
	{
		add { _createTimeListener.Add(value); }
		remove { _createTimeListener.Remove(value); }
	}

	private string _userName;

	public string UserName
	{
		get { return _userName; }
		set
		{
			// Setting the same value again does nothing and fires no event; the same guard is used
			// by every evented setter below.
			if (_userName != value)
			{
				_userName = value;
				_userNameListener.Invoke(value);
			}
		}
	}

	private string _userAvatar;
	/// <summary>
	/// Holds the avatar from before the last change, so RestoreUserAvatar swaps back to it. Going A
	/// to B and then restoring gives A; restoring again gives B. Neither step fires an event.
	/// </summary>
	private string _previousUserAvatar;

	public string UserAvatar
	{
		get { return _userAvatar; }
		set
		{
			if (_userAvatar != value)
			{
				_previousUserAvatar = _userAvatar;
				_userAvatar = value;
			}
		}
	}

	public void RestoreUserAvatar()
	{
		UserAvatar = _previousUserAvatar;
	}

	private string _firstName;
	public string FirstName
	{
		get { return _firstName; }
		set { _firstName = value; }
	}

	private string _lastName;
	public string LastName
	{
		get { return _lastName; }
		set { _lastName = value; }
	}

	private int _userId;
	public int UserId
	{
		get { return _userId; }
		set {
			if (_userId != value)
			{
				_userId = value;
				_userIdListener.Invoke(value);
			}
		}
	}

	private string _clanName;
	public string ClanName
	{
		get { return _clanName; }
		set
		{
			if(_clanName != value)
			{
				_clanName = value;
				_clanNameListener.Invoke(value);
			}
		}
	}

	private int _clanId;
	public int ClanId
	{
		get { return _clanId; }
		set
		{
			if(_clanId != value)
			{
				_clanId = value;
				_clanIdListener.Invoke(value);
			}
		}

	}
	private int _clanStatus;
	public int ClanStatus
	{
		get { return _clanStatus; }
		set
		{
			if(_clanStatus != value)
			{
				_clanStatus = value;
				_clanStatusListener.Invoke(value);
			}
		}

	}
	private int _clanShield;
	public int ClanShield
	{
		get { return _clanShield; }
		set
		{
			if(_clanShield != value)
			{
				_clanShield = value;
				_clanShieldListener.Invoke(value);
			}
		}

	}
	private string _clanIcon;

	public string ClanIcon
	{
		get { return _clanIcon; }
		set
		{
			if(_clanIcon != value)
			{
				_clanIcon = value;
				_clanIconListener.Invoke(value);
			}
		}
	}

	private int _level = 0;
	public int Level
	{
		get { return _level; }
		set
		{
			if (_level != value)
			{
				_level = value;
				_levelListener.Invoke(value);
			}
		}
	}

	private int _experience;
	public int Experience
	{
		get { return _experience; }
		set
		{
			if (_experience != value)
			{
				_experience = value;
				_experienceListener.Invoke(value);
			}
		}
	}

	private string _language;
	public string Language
	{
		get { return _language; }
		set
		{
			if (_language != value)
			{
				_language = value;
				_languageListener.Invoke(value);
			}
		}
	}

	private int _rating;
	public int Rating
	{
		get { return _rating; }
		set
		{
			if (_rating != value)
			{
				_rating = value;
				_ratingListener.Invoke(value);
			}
		}
	}
	private int _stars;

	public int Stars
	{
		get { return _stars; }
		set
		{
			if (_stars != value)
			{
				_stars = value;
				_starsListener.Invoke(value);
			}
		}
	}

	private string _unitsRequestText;
	public string UnitsRequestText
	{
		get { return _unitsRequestText; }
		set
		{
			if (_unitsRequestText != value)
			{
				// Null or empty stores the localized help text, which needs _localizationManager
				// to be injected. Listeners still receive the raw, possibly empty value. Because
				// the stored text then differs from "", setting empty again fires again.
				_unitsRequestText = string.IsNullOrEmpty(value) ? _localizationManager.Get(UIText.ChatClanHelp) : value;
				_unitsRequestTextListener.Invoke(value);
			}
		}
	}
	private string _shareReportText;
	public string ShareReportText
	{
		get { return _shareReportText; }
		set
		{
			if (_shareReportText != value)
			{
				// Same fallback as UnitsRequestText, using the replay text; listeners get the raw
				// value.
				_shareReportText = string.IsNullOrEmpty(value) ? _localizationManager.Get(UIText.ChatClanReplay) : value;
				_shareReportTextListener.Invoke(value);
			}
		}
	}

	public bool IsPremium
	{
		// Only a positive remaining time counts; zero or negative means not premium.
		get { return PremiumRemainingTime > 0; }
	}

	private int _premiumRemainingTime;
	public int PremiumRemainingTime
	{
		get { return _premiumRemainingTime; }
		set
		{
			if(_premiumRemainingTime != value)
			{
				_premiumRemainingTime = value;
				_premiumTimeChange.Invoke(value);
			}
		}
	}

	private bool _retention1D;

	public bool Retention1D
	{
		get { return _retention1D; }
		set { _retention1D = value; }
	}

	private int _userAccessLevel;

	public int UserAccessLevel
	{
		get { return _userAccessLevel; }
		set { _userAccessLevel = value; }
	}

	private bool _isDepositor;

	public bool IsDepositor
	{
		get { return _isDepositor; }
		set { _isDepositor = value; }
	}

	private bool _needPromo;

	public bool NeedPromo
	{
		get { return _needPromo; }
		set { _needPromo = value; }
	}

	private int _joinTime;

	public int JoinTime
	{
		get { return _joinTime; }
		set { _joinTime = value; }
	}

	private int _clanUserRating;
	public int ClanUserRating
	{
		get { return _clanUserRating; }
		set { _clanUserRating = value; }
	}

	public bool HasClan
	{
		// Any id above zero counts as a clan; 0 after Reset means none.
		get { return _clanId > 0; }
	}
	
	private int _createTime;
	/// <summary>
	/// WARNING! DO NOT USE DIRECTLY!
	/// USE PlayerInfo.CreateTime!
	/// </summary>
	private float _started;

	public int CreateTime
	{
		get
		{
			// Adds the unscaled seconds elapsed since the last set. Set to 1000 at unscaledTime 50
			// and read at 80.7, it gives 1030, because the cast truncates.
			return (int)(_createTime + (Time.unscaledTime - _started));
		}
		set
		{
			// The clock restarts on every set, even when the value is unchanged and no event
			// fires.
			_started = Time.unscaledTime;
			if(_createTime != value)
			{
				_createTime = value;
				_createTimeListener.Invoke(value);
			}
		}
	}

    public int TotalTimeInGame { get; set; }

    /// <summary>
    /// Writes fields directly, so no listener fires. Clan, progress and chat-text fields are
    /// cleared. The user id, name, avatars, clan icon, language, premium time, create time, flags
    /// and TotalTimeInGame are kept.
    /// </summary>
    public void Reset()
	{
	    _clanName = null;
		_firstName = null;
		_lastName = null;
		_clanId = 0;
		_clanStatus = 0;
		_clanShield = 0;
		_clanUserRating = 0;
		_joinTime = 0;
		_level = 0;
		_experience = 0;
		_rating = 0;
		_stars = 0;
		_unitsRequestText = null;
		_shareReportText = null;
	}

	public override string ToString()
	{
	    return "PlayerName: " + ClanId; 
	}

    /// <summary>
    /// Goes through the setters, so name, icon, status and id fire their events on change;
    /// ClanUserRating and JoinTime have none. ClanId is set last, so CLAN_ID listeners and HasClan
    /// see the other clan fields already updated.
    /// </summary>
    public void SetClanInfo(UserClanInfoSummary data)
	{
		ClanName = data.name;
		ClanIcon = data.icon;
		ClanStatus = data.status;
		ClanUserRating = data.clanUserRating;
		JoinTime = data.joinTime;
		ClanId = data.id;
	}

	public void UpdateClanStatus(int status)
	{
		// Direct field write: unlike the ClanStatus setter, this raises no CLAN_STATUS event.
		_clanStatus = status;
	}
}
