/*
 * Gathers game-wide constants: resource path and lookup key names, time unit conversions, gameplay
 * limits and ratios, two reference dates and the manifest download endpoints. Const members are
 * inlined into callers at compile time, static readonly ones are read at runtime, and the plain
 * static ints can be reassigned.
 */
namespace Constants
{
	using System;
	using UnityEngine;

	public class GameConstants
	{
		public static readonly string PrefabPathsName = "PrefabPaths";
		public static readonly string IconsPathsName = "IconsPaths";
		public static readonly string GameServicePlayerId = "game_service_player_id";
		public static readonly string PlayGameServiceEmail = "play_game_service_email";
		public static readonly string GameServicePlayerName = "game_service_name";
		public static readonly string GoogleServiceOffer = "google_service_offer";
		public static readonly Point TavernOffset = new Point(2, 3);

		public const string EffectTagName = "Effect";
		public const string EffectBoostName = "eff_boost_building";
		public const float TimeToHideFireBuilding = 4f;

		/// <summary>
		/// 3 * 24 * 60 * 60 = 259200 seconds, or three days.
		/// </summary>
		public const int TimeToClearTutorialInSeconds = 3 * 24 * 60 * 60;
		/// <summary>
		/// 5 * 60 = 300 seconds.
		/// </summary>
		public const int UnlockScreenAfterTutorialTime = 5 * 60;
		public const int MillisecondInSecond = 1000;
		/// <summary>
		/// Evaluates to 86400 / 1440 = 60. A const may refer to SecondInDay even though it is
		/// declared below, because C# resolves constants regardless of declaration order.
		/// </summary>
		public const int SecondInMinute = SecondInDay / (24 * 60);
		public const int SecondInDay = 24 * 3600;
		public const int Minute = 60;
		public const int Hour = 60 * 60;
		public const int Day = 60 * 60 * 24;
		/// <summary>
		/// 86,400,000 stays well within int range.
		/// </summary>
		public const int MillisecondsInDay = 24 * 3600 * 1000;
		public const int PATH_VALUE = 8;
		public const int ITEMS_IN_TOP = 100;
		public const double InstantImprovementCoefficient = 1.1;
		public const float MinCollect = 0.005f;
		public const int ITEMS_IN_MULTIPLAYER = 5;
		public const float TOP_WAITING_TIME = 30; //sec
		public const int REPORTS_IN_ATTACKED_WINDOW = 10;
		public const int STARS_COUNT_FOR_REWARDS = 3;
		public const string DefaultGerb = "0_0_0_6_1";
		public const int MaxSerialAttacks = 6;
		public const float SerialAttackBonusPerAttackCount = 0.15f; // 15%

		/// <summary>
		/// Unix epoch, created with an unspecified DateTimeKind.
		/// </summary>
		public static readonly DateTime BeginTime = new DateTime(1970, 1, 1);
		/// <summary>
		/// The zero point of OLE Automation dates, which DateTime.FromOADate counts from.
		/// </summary>
		public static readonly DateTime BeginTimeByServer = new DateTime(1899, 12, 30);
		public static int MinClanNameLength = 3;
		public static readonly string DevIdKey = "dev_id";
		public static readonly string PortKey = "port";
		public static readonly string HostKey = "host";
		public static readonly string Langauge = "language";
		public static int InventorySize = 16;
		public const string TextureManifest = "manifest";

		/// <summary>
		/// The same manifest path, reached over HTTP, over HTTPS and through literal IPv4 and IPv6
		/// addresses. IPv6 hosts sit in brackets with an explicit port, as URI syntax requires.
		/// </summary>
		public static readonly string[] GoogleCloudManifestHosts = new string[]
		{
			"http://storage.googleapis.com/ageofstrike/manifest.xml",
			"https://storage.googleapis.com/ageofstrike/manifest.xml",
			"http://216.58.212.112/ageofstrike/manifest.xml",
			"http://216.58.194.48/ageofstrike/manifest.xml",
			"http://209.85.233.128/ageofstrike/manifest.xml",
			"http://64.233.164.128/ageofstrike/manifest.xml",
			"http://74.125.22.128/ageofstrike/manifest.xml",
			"http://[2a00:1450:4010:c03::80]:80/ageofstrike/manifest.xml",
			"http://[2607:f8b0:400d:c06:0:0:0:80]:80/ageofstrike/manifest.xml"
		};
		public const string GoogleCloud = "http://storage.googleapis.com/ageofstrike/";
		public const string GoogleCloudManifest = "http://storage.googleapis.com/ageofstrike/manifest.xml";
		public const string GoogleCloudManifestSSL = "https://storage.googleapis.com/ageofstrike/manifest.xml";
		public const string GoogleCloudManifestIP = "https://216.58.212.112/ageofstrike/manifest.xml";
		/// <summary>
		/// Unlike the full URL above, these hold bare addresses with no scheme or path.
		/// </summary>
		public const string GoogleCloudManifestIP2 = "216.58.194.48";
		public const string GoogleCloudManifestIP3 = "209.85.233.128";
		public const string GoogleCloudManifestIP4 = "64.233.164.128";
		public const string GoogleCloudManifestIP5 = "74.125.22.128";
		public const string GoogleCloudManifestIPv6 = "2a00:1450:4010:c03::80";
		public const string GoogleCloudManifestIPv62 = "2607:f8b0:400d:c06:0:0:0:80";
	}
}
