// Stand-in for the game's server (see Server.cs): the requests of the client's start, from sign-in to the player's base.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// UserAuthState in src/Net/Summary/UserAuthState.cs.
		private const int AuthSuccess = 0;
		private const int AuthIncorrectUserKey = 1;
		private const int AuthIncorrectAuthKey = 3;

		private readonly Dictionary<int, JObject> _auths = new Dictionary<int, JObject>();

		/// <summary>Set by a test: the next userAuth is refused with IncorrectAuthKey, as a session key the server no longer holds.</summary>
		public volatile bool RefuseNextUserAuth;

		private int PlayerId
		{
			get { return (int)Player["userInfo"]["id"]; }
		}

		/// <summary>The server's clock as the client keeps it: days since 1899-12-30.</summary>
		public static double Now
		{
			get { return DateTime.UtcNow.ToOADate(); }
		}

		private static string Checksum(JToken token)
		{
			var bytes = MD5.HashData(Encoding.UTF8.GetBytes(token.ToString(Newtonsoft.Json.Formatting.None)));
			return Convert.ToHexString(bytes).ToLowerInvariant();
		}

		/// <summary>A developer's sign-in: any key signs in as the one player, with a fresh session key.</summary>
		[Request("authByDevelopers")]
		private void AuthByDevelopers(Session session, JToken args)
		{
			var auth = new JObject
			{
				{ "userKey", PlayerId },
				{ "authTS", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
				{ "authKey", Guid.NewGuid().ToString("N") },
				{ "isNewAppUser", false },
			};
			_auths[PlayerId] = auth;
			session.Send("userAuthInfo", auth);
		}

		[Request("userAuth")]
		private void UserAuth(Session session, JToken args)
		{
			JObject auth;
			var state = AuthSuccess;
			if (!_auths.TryGetValue((int)args["userKey"], out auth))
			{
				state = AuthIncorrectUserKey;
			}
			else if ((string)auth["authKey"] != (string)args["authKey"] || (int)auth["authTS"] != (int)args["authTS"])
			{
				state = AuthIncorrectAuthKey;
			}
			if (RefuseNextUserAuth)
			{
				RefuseNextUserAuth = false;
				state = AuthIncorrectAuthKey;
			}

			if (state == AuthSuccess)
			{
				session.Send("serverTime", new JObject { { "time", Now } });
			}
			session.Send("userAuthState", new JObject { { "state", state }, { "minVersion", "" } });
		}

		[Request("versionHashes")]
		private void VersionHashes(Session session, JToken args)
		{
			session.Send("checksum", new JObject { { "basicInfo", Checksum(Design["initialization"]) } });
		}

		[Request("getBasicInfo")]
		private void GetBasicInfo(Session session, JToken args)
		{
			session.Send("initialization", Design["initialization"]);
		}

		[Request("getLanguages")]
		private void GetLanguages(Session session, JToken args)
		{
			var languages = new JArray();
			foreach (var language in (JArray)Design["languages"])
			{
				var item = (JObject)language.DeepClone();
				item.Remove("texts");
				item["checksum"] = Checksum(language["texts"]);
				languages.Add(item);
			}
			session.Send("languages", new JObject { { "languages", languages } });
		}

		[Request("getLanguage")]
		private void GetLanguage(Session session, JToken args)
		{
			foreach (var language in (JArray)Design["languages"])
			{
				if ((string)language["language"] == (string)args["language"])
				{
					session.Send("language", new JObject
					{
						{ "language", language["language"] },
						{ "checksum", Checksum(language["texts"]) },
						{ "texts", language["texts"] },
					});
					return;
				}
			}
			session.SendError("language", "unknown language " + args["language"]);
		}

		[Request("initUserInfo")]
		private void InitUserInfo(Session session, JToken args)
		{
			session.Send("userInfo", Player["userInfo"]);
			session.Send("premium", Premium);
		}

		[Request("getLocation")]
		private void GetLocation(Session session, JToken args)
		{
			if ((int)args["id"] == PlayerId)
			{
				session.Send("location", Player["location"]);
				return;
			}
			session.SendError("getLocation", "no location " + args["id"]);
		}

		/// <summary>Sent after an error reply (ErrorRebootLocationCommand): the location as the server holds it.</summary>
		[Request("reloadLocation")]
		private void ReloadLocation(Session session, JToken args)
		{
			session.Send("location", Player["location"]);
		}
	}
}
