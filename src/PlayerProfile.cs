/*
 * Manager tying the injected player info, options and server data together. On authorization it
 * fills them from the server summary, applies the resulting settings to localization and audio,
 * and then raises Authorized. Reset and Dispose clear the held state.
 */
using System;
using System.Collections.Generic;
using MVC;
using Net;
using Pirates.Managers;
using UnityEngine;
using Utilities;
using Injection;
using Pirates.UI;

public class PlayerProfile : global::Managers.Manager, Processors.INetConnectionHandler
{
	private readonly OneListener _authorized = new OneListener();

	public event Action Authorized
	{
		add { _authorized.Add(value); }
		remove { _authorized.Remove(value); }
	}

	[Inject]
	private LocalizationManager _localizationManager;

	[Inject]
	private AudioManager _audioManager;
	
	[Inject]
	private SettingsManager _settingsManager;

	[Inject]
	public PlayerInfo PlayerInfo;

	[Inject]
	public PlayerOptions PlayerOptions;

	[Inject]
	public ServerData ServerData;

	public DeviceInfo DeviceInfo;
	
	public string MinVersion;
	
	public List<string> UserIcons { get; private set; }

	/// <summary>
	/// PlayerInfo and PlayerOptions are used without a null check; ServerData is checked, and
	/// DeviceInfo stays null until the first Autorize.
	/// </summary>
	public void Reset()
	{
		PlayerInfo.Reset();
		PlayerOptions.Reset();

		if(ServerData != null)
			ServerData.Reset();
		if (DeviceInfo != null)
		    DeviceInfo.Reset();

		MinVersion = null;
	}

	public override void Dispose()
	{
		Reset();
	}

	public void Autorize(global::Net.UserInfoSummary data)
	{
		DeviceInfo = new DeviceInfo();
		
		// Clears the previous account's clan and progress fields before refilling; the setters
		// below then fire listeners only for values that changed.
		PlayerInfo.Reset();
        PlayerInfo.UserId = data.id;
		PlayerInfo.UserName = data.name;
        PlayerInfo.UserAvatar = data.icon;
        PlayerInfo.Retention1D = data.retention1d;
        PlayerInfo.IsDepositor = data.isDepositor;
        PlayerInfo.UserAccessLevel = data.userAccessLevel;
        PlayerInfo.ShareReportText = data.shareReportText;
        // Empty texts fall back to localized strings here, before Language is updated below, so
        // the fallback uses whichever language is active at this point.
        PlayerInfo.UnitsRequestText = data.unitsRequestText;
        PlayerInfo.NeedPromo = data.needPromo;
        PlayerInfo.PremiumRemainingTime = data.premiumFinish;
		PlayerInfo.CreateTime = data.createTime;
		PlayerInfo.TotalTimeInGame = data.totalTime;

        _settingsManager.GetDataFromLocal();

		// Until the tutorial is finished, the server's language is replaced by the device
		// language. This changes the passed-in data object.
		data.settings.language = !data.tutorialFinished ? _localizationManager.DeviceLanguage : data.settings.language;
		_settingsManager.TryToChangeSettings(data.settings);
		
        // Reads CurrentSettings after TryToChangeSettings, not data.settings, so language and mute
        // flags follow whatever the settings manager kept.
        _localizationManager.Language = _settingsManager.CurrentSettings.language;
        _audioManager.MuteMusic = !_settingsManager.CurrentSettings.music;
        _audioManager.MuteSound = !_settingsManager.CurrentSettings.sounds;
        ServerData.ServerKey = data.serverKey;

		// Raised last, so subscribers see every field already filled.
		_authorized.Invoke();
	}
	
    /// <summary>
    /// Null leaves any earlier UserIcons in place; otherwise the array is copied into a new list.
    /// </summary>
    public void Parse(string[] userIcons)
    {
        if (userIcons != null)
        {
            UserIcons = new List<string>(userIcons);
        }
    }
}
