// Stand-in for the game's server (see Server.cs): the requests of mail, friends, chat, clans, the profile and the top.
// The player's mail, friends and the other players and clans it meets are kept in player.json ("mail", "friends",
// "others", "clans").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		private JObject Mail
		{
			get { return (JObject)Player["mail"]; }
		}

		/// <summary>
		/// What the client reads after its user info: the mailbox (reports without their details, dialogues, system mail),
		/// the world chat, and the player's clan with its help requests.
		/// </summary>
		[Request("initUserInfo", Order = 1)]
		private void PushMail(Session session, JToken args)
		{
			var reports = new JArray(Mail["reports"].Select(report =>
			{
				var item = (JObject)report.DeepClone();
				item.Remove("details");
				return item;
			}));
			session.Send("mailReports", new JObject { { "items", reports } });
			session.Send("mailDialogues", new JObject { { "items", new JArray(Mail["dialogues"].Select(d => d.DeepClone())) } });
			session.Send("mailSystemMessages", new JObject { { "items", Mail["system"] } });
			session.Send("chatMessages", new JObject { { "channel", 0 }, { "items", Player["chat"]["common"] } });
			if (MyClan != null)
			{
				SendUserClanInfo(session);
				SendClanHelpsAndShop(session);
				session.Send("chatClanMessages", new JObject { { "channel", 1 }, { "items", MyClan["chat"] } });
			}
		}

		private static JToken FindById(JToken list, long id)
		{
			return list.FirstOrDefault(item => (long)item["id"] == id);
		}

		private static void ForEachId(JToken args, Action<long> action)
		{
			foreach (var id in args["objectIds"])
			{
				action((long)id);
			}
		}

		[Request("mailGetReport")]
		private void MailGetReport(Session session, JToken args)
		{
			var report = FindById(Mail["reports"], (long)args["id"]);
			if (report == null)
			{
				session.SendError("mailReport", "no report " + args["id"]);
				return;
			}
			session.Send("mailReport", report);
		}

		[Request("mailReadReports")]
		private void MailReadReports(Session session, JToken args)
		{
			ForEachId(args, id => MarkRead(Mail["reports"], id));
		}

		[Request("mailDeleteReports")]
		private void MailDeleteReports(Session session, JToken args)
		{
			ForEachId(args, id => Remove(Mail["reports"], id));
		}

		[Request("mailReadSystemMessages")]
		private void MailReadSystemMessages(Session session, JToken args)
		{
			ForEachId(args, id => MarkRead(Mail["system"], id));
		}

		[Request("mailDeleteSystemMessages")]
		private void MailDeleteSystemMessages(Session session, JToken args)
		{
			ForEachId(args, id => Remove(Mail["system"], id));
		}

		[Request("mailReadDialogues")]
		private void MailReadDialogues(Session session, JToken args)
		{
			ForEachId(args, id => MarkRead(Mail["dialogues"], id));
		}

		[Request("mailDeleteDialogues")]
		private void MailDeleteDialogues(Session session, JToken args)
		{
			ForEachId(args, id => Remove(Mail["dialogues"], id));
		}

		/// <summary>The other players the player meets (player.json "others"), as ShortPlayerInfo.</summary>
		private JObject Other(int id)
		{
			return (JObject)Player["others"].FirstOrDefault(other => (int)other["id"] == id);
		}

		private JObject Me
		{
			get
			{
				var info = Player["userInfo"];
				return new JObject { { "id", info["id"] }, { "name", info["name"] }, { "level", info["level"] }, { "rating", Power() }, { "status", 0 }, { "icon", info["icon"] }, { "premiumId", 0 } };
			}
		}

		private JArray DialogueMessages(long dialogueId)
		{
			var all = (JObject)Mail["dialogueMessages"];
			var key = dialogueId.ToString();
			if (all[key] == null)
			{
				all[key] = new JArray();
			}
			return (JArray)all[key];
		}

		[Request("mailGetDialogue")]
		private void MailGetDialogue(Session session, JToken args)
		{
			var dialogue = FindById(Mail["dialogues"], (long)args["id"]);
			if (dialogue == null)
			{
				session.SendError("mailDialogueMessages", "no dialogue " + args["id"]);
				return;
			}
			session.Send("mailDialogueMessages", new JObject { { "talker", dialogue["talker"] }, { "messages", DialogueMessages((long)dialogue["id"]) } });
		}

		/// <summary>A message to a player (id is the talker's): the dialogue with that player gets it, or a new one is begun.</summary>
		[Request("mailSendMessage")]
		private void MailSendMessage(Session session, JToken args)
		{
			var talker = Other((int)args["id"]);
			if (talker == null)
			{
				session.SendError("mailDialogueMessage", "no player " + args["id"]);
				return;
			}
			var dialogue = Mail["dialogues"].FirstOrDefault(d => (int)d["talker"]["id"] == (int)talker["id"]);
			if (dialogue == null)
			{
				dialogue = new JObject { { "id", Mail["dialogues"].Select(d => (long)d["id"]).DefaultIfEmpty(0).Max() + 1 }, { "talker", talker } };
				((JArray)Mail["dialogues"]).Add(dialogue);
			}
			dialogue["time"] = 0;
			dialogue["text"] = args["text"];
			dialogue["isRead"] = true;
			var messages = DialogueMessages((long)dialogue["id"]);
			var message = new JObject
			{
				{ "time", 0 },
				{ "text", args["text"] },
				{ "dialogueId", dialogue["id"] },
				{ "messageId", messages.Select(m => (int)m["messageId"]).DefaultIfEmpty(0).Max() + 1 },
				{ "from", PlayerId },
			};
			messages.Add(message);
			session.Send("mailDialogueMessage", new JObject { { "talker", talker }, { "message", message } });
		}

		/// <summary>A clan chat message: the clan's members get it.</summary>
		[Request("sendChatClanMessage")]
		private void SendChatClanMessage(Session session, JToken args)
		{
			var clan = MyClan;
			if (clan == null)
			{
				session.SendError("chatClanMessage", "no clan");
				return;
			}
			var messages = (JArray)clan["chat"];
			var sender = Me;
			sender["clanInfo"] = ClanShortInfo(PlayerId);
			var message = new JObject { { "id", messages.Select(m => (int)m["id"]).DefaultIfEmpty(0).Max() + 1 }, { "text", args["text"] }, { "time", 0 }, { "sender", sender } };
			messages.Add(message);
			Push("chatClanMessage", message);
		}

		/// <summary>A world chat message: every connected player gets it.</summary>
		[Request("sendChatMessage")]
		private void SendChatMessage(Session session, JToken args)
		{
			var messages = (JArray)Player["chat"]["common"];
			var message = new JObject
			{
				{ "id", messages.Select(m => (int)m["id"]).DefaultIfEmpty(0).Max() + 1 },
				{ "text", args["text"] },
				{ "time", 0 },
				{ "sender", Me },
			};
			messages.Add(message);
			Push("chatMessage", message);
		}

		// Clan member ranks (Types/ClanMemberStatus.cs) and join types (ClanType.cs).
		private const int ClanMember = 1;
		private const int ClanLeader = 4;
		private const int ClanOpen = 0;

		/// <summary>How many members may help one request (the server's own rule; the client reads it from each request).</summary>
		private const int HelpMax = 5;

		private JArray Clans
		{
			get { return (JArray)Player["clans"]; }
		}

		/// <summary>The clan the player is a member of, or null.</summary>
		private JObject MyClan
		{
			get { return (JObject)Clans.FirstOrDefault(clan => clan["members"].Any(member => (int)member["id"] == PlayerId)); }
		}

		private JObject Clan(int id)
		{
			return (JObject)Clans.FirstOrDefault(clan => (int)clan["id"] == id);
		}

		private static JObject Member(JToken clan, int userId)
		{
			return (JObject)clan["members"].FirstOrDefault(member => (int)member["id"] == userId);
		}

		/// <summary>The clan a player is in as ClanShortInfoSummary, as his clanInfo gives it; none for a player in no clan.</summary>
		private JObject ClanShortInfo(int userId)
		{
			var clan = Clans.FirstOrDefault(c => Member(c, userId) != null);
			return clan == null ? null : new JObject { { "id", clan["id"] }, { "name", clan["name"] }, { "icon", clan["icon"] } };
		}

		/// <summary>The clan as ClanSummary (Records/Initialization/ClanSummary.cs): its wall and requests stay here.</summary>
		private static JObject ClanSummary(JToken clan)
		{
			var summary = (JObject)clan.DeepClone();
			summary.Remove("wall");
			summary.Remove("requests");
			summary.Remove("invitations");
			summary.Remove("rotation");
			summary.Remove("helps");
			summary.Remove("shop");
			summary.Remove("prowess");
			summary.Remove("chat");
			return summary;
		}

		/// <summary>The player's clan as UserClanInfoSummary; no clan is the empty summary.</summary>
		private void SendUserClanInfo(Session session)
		{
			var clan = MyClan;
			var info = new JObject { { "id", 0 }, { "name", "" }, { "icon", "" }, { "status", 0 }, { "joinTime", 0 }, { "clanUserRating", 0 } };
			if (clan != null)
			{
				var me = Member(clan, PlayerId);
				info["id"] = clan["id"];
				info["name"] = clan["name"];
				info["icon"] = clan["icon"];
				info["status"] = me["status"];
				info["clanUserRating"] = me["rating"];
			}
			session.Send("userClanInfo", info);
		}

		private JObject NewMember(int status)
		{
			return NewMember(Me, status, true, Player["location"]["coords"]);
		}

		/// <summary>A player (as ShortPlayerInfo) as a clan member (ClanMemberRecord).</summary>
		private static JObject NewMember(JToken user, int status, bool online, JToken coords)
		{
			return new JObject
			{
				{ "id", user["id"] }, { "name", user["name"] }, { "icon", user["icon"] }, { "status", status }, { "level", user["level"] },
				{ "rating", user["rating"] }, { "isOnline", online }, { "lastOnline", 0 }, { "coords", coords },
			};
		}

		/// <summary>
		/// The line `reinforce` typed to the server: a clan mate of the player's on the map (with troops of its own in
		/// player.json's enemies) sends them to the player's base, where they stand as reinforcements once there.
		/// False when the player has no such clan mate.
		/// </summary>
		public bool Reinforce()
		{
			lock (_sync)
			{
				var clan = MyClan;
				var mate = clan == null ? null : Map["users"].FirstOrDefault(u => (int)u["id"] != PlayerId && Member(clan, (int)u["id"]) != null
					&& Player["enemies"] != null && Player["enemies"].Any(e => (int)e["player"]["id"] == (int)u["id"]));
				if (mate == null)
				{
					return false;
				}
				var march = MarchAtPlayer(mate, MarchDefenceUnits, Enemy((int)mate["id"])["units"].DeepClone(), 0);
				Marches.Add(march);
				Push("mapMarch", march);
				StartMarchClock();
				return true;
			}
		}

		/// <summary>
		/// A clan mate's reinforcement sent back by the player (mapRemoveMarch has turned it home): its troops are the
		/// mate's, not the player's, so the march leaves the player's map rather than coming home to the player's pool.
		/// </summary>
		[Request("mapRemoveMarch", Order = 1)]
		private void ReinforcementSentBack(Session session, JToken args)
		{
			var march = Marches.FirstOrDefault(m => (int)m["marchId"] == (int)args["marchId"] && (int)m["owner"]["id"] != PlayerId && (int)m["type"] == MarchDefenceUnits);
			if (march != null)
			{
				march.Remove();
				session.Send("mapRemoveMarch", new JObject { { "marchId", march["marchId"] }, { "serverId", march["serverId"] } });
			}
		}

		[Request("clanInfo")]
		private void ClanInfo(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			if (clan == null)
			{
				session.SendError("clanInfo", "no clan " + args["id"]);
				return;
			}
			session.Send("clanInfo", ClanSummary(clan));
		}

		/// <summary>A new clan led by the player; an empty or taken name is refused, else the price is taken.</summary>
		[Request("clanCreate")]
		private void ClanCreate(Session session, JToken args)
		{
			var name = ((string)args["name"] ?? "").Trim();
			if (name.Length == 0)
			{
				session.SendError("clanCreate", "err_clan_name");
				return;
			}
			if (Clans.Any(clan => string.Equals((string)clan["name"], name, StringComparison.OrdinalIgnoreCase)))
			{
				session.SendError("clanCreate", "err_clan_name_exists");
				return;
			}
			if (MyClan != null)
			{
				session.SendError("clanCreate", "err_clan_already");
				return;
			}
			var price = Designation("clan_create_item_count");
			var item = Player["location"]["items"].First(i => (int)i["id"] == Designation("clan_create_item_id"));
			item["count"] = (int)item["count"] - price;
			var created = new JObject
			{
				{ "id", Clans.Select(clan => (int)clan["id"]).DefaultIfEmpty(0).Max() + 1 },
				{ "name", name }, { "description", args["description"] }, { "icon", args["icon"] }, { "rating", 0 },
				{ "type", args["joinType"] }, { "region", args["region"] }, { "requiredRating", args["requiredRating"] }, { "serverId", 1 },
				{ "members", new JArray(NewMember(ClanLeader)) }, { "wall", new JArray() }, { "requests", new JArray() }, { "invitations", new JArray() }, { "rotation", new JArray() },
				{ "chat", new JArray() }, { "prowess", 0 }, { "helps", new JArray() }, { "shop", NewClanShop() },
			};
			Clans.Add(created);
			session.Send("clanCreate", new JObject());
			SendUserClanInfo(session);
			SendClanHelpsAndShop(session);
		}

		private int Designation(string key)
		{
			return int.Parse((string)Design["initialization"]["designations"].First(d => (string)d["key"] == key)["value"]);
		}

		[Request("clansSearch")]
		private void ClansSearch(Session session, JToken args)
		{
			var text = ((string)args["text"] ?? "").Trim();
			var found = Clans.Where(clan => ((string)clan["name"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).Select(clan =>
			{
				var item = ClanDetails(clan);
				item["type"] = clan["type"];
				return item;
			});
			session.Send("clans", new JObject { { "items", new JArray(found) } });
		}

		/// <summary>The clan as DetailedClanInfo: a search row, the sender of an invitation, the receiver of a join request.</summary>
		private static JObject ClanDetails(JToken clan)
		{
			return new JObject
			{
				{ "id", clan["id"] }, { "name", clan["name"] }, { "icon", clan["icon"] }, { "rating", clan["rating"] },
				{ "membersCount", clan["members"].Count() }, { "region", clan["region"] },
			};
		}

		/// <summary>Joining an open clan; a clan of another join type is refused (its players are asked instead).</summary>
		[Request("clanJoin")]
		private void ClanJoin(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			if (clan == null || (int)clan["type"] != ClanOpen || MyClan != null)
			{
				session.SendError("clanJoin", "clan_request_error_close");
				return;
			}
			var member = NewMember(ClanMember);
			((JArray)clan["members"]).Add(member);
			SendUserClanInfo(session);
			SendClanHelpsAndShop(session);
			Rotate(session, clan, RotationJoin, member, null);
		}

		// Clan rotation types (Types/ClanRotationType.cs).
		private const int RotationJoin = 1;
		private const int RotationJoinInvite = 2;
		private const int RotationJoinRequest = 3;
		private const int RotationLeave = 4;
		private const int RotationKick = 5;
		private const int RotationPromote = 7;
		private const int RotationDemote = 8;

		/// <summary>A change of the clan's members, kept in its rotation (the rotation tab); the player, if a member, is told.</summary>
		private void Rotate(Session session, JObject clan, int type, JToken user, JToken byUser)
		{
			var message = new JObject
			{
				{ "time", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "type", type }, { "userInfo", user },
				{ "anotherUserName", byUser == null ? "" : byUser["name"] },
			};
			((JArray)clan["rotation"]).Add(message);
			if (Member(clan, PlayerId) != null)
			{
				session.Send("clanRotationMessage", message);
			}
		}

		/// <summary>
		/// The join requests and invitations, kept in each clan ("requests": players asking to join, "invitations": players
		/// the clan invited, each {id, time}; an invitation also names its sender): the player's own and, for a member of a
		/// clan, those of the clan, with its rotation.
		/// </summary>
		[Request("initUserInfo", Order = 2)]
		private void PushClanRequests(Session session, JToken args)
		{
			session.Send("clansRequests", new JObject { { "items", new JArray(Clans.SelectMany(clan => clan["requests"].Where(r => (int)r["id"] == PlayerId).Select(r => JoinRequestSent(clan, r)))) } });
			session.Send("clanInvitations", new JObject { { "items", new JArray(Clans.SelectMany(clan => clan["invitations"].Where(i => (int)i["id"] == PlayerId).Select(i => new JObject { { "sender", ClanDetails(clan) }, { "time", i["time"] } }))) } });
			var mine = MyClan;
			if (mine != null)
			{
				session.Send("clanRequests", new JObject { { "items", new JArray(mine["requests"].Select(r => new JObject { { "sender", Other((int)r["id"]) }, { "time", r["time"] } })) } });
				session.Send("clanUserInvitations", new JObject { { "items", new JArray(mine["invitations"].Select(UserInvitation)) } });
				session.Send("clanRotationMessages", new JObject { { "items", mine["rotation"] } });
			}
		}

		private static JObject JoinRequestSent(JToken clan, JToken request)
		{
			return new JObject { { "receiver", ClanDetails(clan) }, { "time", request["time"] } };
		}

		private JObject UserInvitation(JToken invitation)
		{
			return new JObject { { "receiver", Other((int)invitation["id"]) }, { "sender", InvitationSender(invitation) }, { "time", invitation["time"] } };
		}

		private JObject InvitationSender(JToken invitation)
		{
			return (int)invitation["senderId"] == PlayerId ? Me : Other((int)invitation["senderId"]);
		}

		/// <summary>Asking to join a clan: the clan's leaders see the request; a request already sent is said so.</summary>
		[Request("clanJoinRequest")]
		private void ClanJoinRequest(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			if (clan == null)
			{
				session.SendError("clanJoin", "no clan " + args["id"]);
				return;
			}
			var sent = FindById(clan["requests"], PlayerId);
			if (sent != null)
			{
				session.Send("clanRequestAlreadySent", new JObject { { "time", sent["time"] } });
				return;
			}
			var request = new JObject { { "id", PlayerId }, { "time", 0 } };
			((JArray)clan["requests"]).Add(request);
			session.Send("clansRequest", JoinRequestSent(clan, request));
		}

		/// <summary>The player withdraws a join request (id is the clan's).</summary>
		[Request("clanRevokeJoinRequest")]
		private void ClanRevokeJoinRequest(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			var sent = clan == null ? null : FindById(clan["requests"], PlayerId);
			if (sent != null)
			{
				sent.Remove();
				session.Send("clanRevokeRequest", new JObject { { "id", args["id"] } });
			}
		}

		/// <summary>A leader of the player's clan takes a player who asked in as a member, or turns the request down.</summary>
		[Request("clanAcceptJoinRequest")]
		private void ClanAcceptJoinRequest(Session session, JToken args)
		{
			AnswerJoinRequest(session, (int)args["userId"], true);
		}

		[Request("clanRejectJoinRequest")]
		private void ClanRejectJoinRequest(Session session, JToken args)
		{
			AnswerJoinRequest(session, (int)args["userId"], false);
		}

		private void AnswerJoinRequest(Session session, int userId, bool accept)
		{
			var clan = MyClan;
			var request = clan == null ? null : FindById(clan["requests"], userId);
			if (request == null)
			{
				session.SendError("clanRemoveRequest", "no request " + userId);
				return;
			}
			request.Remove();
			session.Send("clanRemoveRequest", new JObject { { "userId", userId } });
			if (accept)
			{
				var member = NewMember(Other(userId), ClanMember, false, null);
				((JArray)clan["members"]).Add(member);
				session.Send("clanInfo", ClanSummary(clan));
				Rotate(session, clan, RotationJoinRequest, member, Me);
			}
		}

		/// <summary>A leader of the player's clan invites a player; a player already invited is said so.</summary>
		[Request("clanInvitation")]
		private void ClanInvitation(Session session, JToken args)
		{
			var clan = MyClan;
			var userId = (int)args["userId"];
			if (clan == null || Other(userId) == null)
			{
				session.SendError("clanUserInvitation", "err_clan_invite_1");
				return;
			}
			var sent = FindById(clan["invitations"], userId);
			if (sent != null)
			{
				session.Send("clanInvitationAlreadySent", new JObject { { "time", sent["time"] } });
				return;
			}
			var invitation = new JObject { { "id", userId }, { "senderId", PlayerId }, { "time", 0 } };
			((JArray)clan["invitations"]).Add(invitation);
			session.Send("clanUserInvitation", UserInvitation(invitation));
		}

		[Request("clanRevokeInvitation")]
		private void ClanRevokeInvitation(Session session, JToken args)
		{
			var clan = MyClan;
			var sent = clan == null ? null : FindById(clan["invitations"], (int)args["userId"]);
			if (sent != null)
			{
				sent.Remove();
				session.Send("clanRevokeInvitation", new JObject { { "userId", args["userId"] } });
			}
		}

		/// <summary>
		/// The player takes a clan's invitation (id is the clan's) and joins it, which ends the player's other invitations
		/// (clanRejectInvitation turns one down).
		/// </summary>
		[Request("clanAcceptInvitation")]
		private void ClanAcceptInvitation(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			var invitation = clan == null ? null : FindById(clan["invitations"], PlayerId);
			if (invitation == null)
			{
				session.SendError("clanJoin", "no invitation " + args["id"]);
				return;
			}
			foreach (var other in Clans)
			{
				var mine = FindById(other["invitations"], PlayerId);
				if (mine != null)
				{
					mine.Remove();
				}
			}
			var member = NewMember(ClanMember);
			((JArray)clan["members"]).Add(member);
			session.Send("clanRemoveInvitations", new JObject { { "id", -1 } });
			SendUserClanInfo(session);
			SendClanHelpsAndShop(session);
			Rotate(session, clan, RotationJoinInvite, member, InvitationSender(invitation));
		}

		[Request("clanRejectInvitation")]
		private void ClanRejectInvitation(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			var invitation = clan == null ? null : FindById(clan["invitations"], PlayerId);
			if (invitation != null)
			{
				invitation.Remove();
				session.Send("clanRemoveInvitations", new JObject { { "id", args["id"] } });
			}
		}

		[Request("clanLeave")]
		private void ClanLeave(Session session, JToken args)
		{
			var clan = MyClan;
			if (clan != null)
			{
				var member = Member(clan, PlayerId);
				member.Remove();
				Rotate(session, clan, RotationLeave, member, null);
				if (!clan["members"].Any())
				{
					clan.Remove();
				}
			}
		}

		[Request("clanPromoteUser")]
		private void ClanPromoteUser(Session session, JToken args)
		{
			ChangeMemberStatus(session, (int)args["userId"], 1);
		}

		[Request("clanDemoteUser")]
		private void ClanDemoteUser(Session session, JToken args)
		{
			ChangeMemberStatus(session, (int)args["userId"], -1);
		}

		/// <summary>A rank moved by one, only below the player's own rank and not under member.</summary>
		private void ChangeMemberStatus(Session session, int userId, int step)
		{
			var clan = MyClan;
			var member = clan == null ? null : Member(clan, userId);
			var status = member == null ? 0 : (int)member["status"] + step;
			if (member == null || status < ClanMember || status >= (int)Member(clan, PlayerId)["status"])
			{
				session.SendError("clanUpdateMemberStatus", "err_clan_promote");
				return;
			}
			member["status"] = status;
			session.Send("clanInfo", ClanSummary(clan));
			Rotate(session, clan, step > 0 ? RotationPromote : RotationDemote, member, Me);
		}

		[Request("clanKickUser")]
		private void ClanKickUser(Session session, JToken args)
		{
			var clan = MyClan;
			var member = clan == null ? null : Member(clan, (int)args["userId"]);
			if (member == null || (int)member["status"] >= (int)Member(clan, PlayerId)["status"])
			{
				session.SendError("clanExcludeMember", "err_clan_exclude");
				return;
			}
			member.Remove();
			session.Send("clanExcludeMember", new JObject { { "id", args["userId"] } });
			session.Send("clanInfo", ClanSummary(clan));
			Rotate(session, clan, RotationKick, member, Me);
		}

		[Request("clanUpdate")]
		private void ClanUpdate(Session session, JToken args)
		{
			var clan = MyClan;
			if (clan == null)
			{
				session.SendError("clanUpdate", "no clan");
				return;
			}
			clan["description"] = args["description"];
			clan["type"] = args["joinType"];
			clan["region"] = args["region"];
			clan["requiredRating"] = args["requiredRating"];
			session.Send("clanUpdate", new JObject { { "joinType", clan["type"] }, { "requiredRating", clan["requiredRating"] }, { "region", clan["region"] }, { "description", clan["description"] } });
		}

		/// <summary>The player's clan takes a new emblem for the emblem item, which the client has already set and spent.</summary>
		[Request("changeClanIcon")]
		private void ChangeClanIcon(Session session, JToken args)
		{
			var clan = MyClan;
			var item = args["item"];
			if (clan == null || !TakeItem((int)item["id"], (int)item["level"], (int)item["count"]))
			{
				session.SendError("changeClanIcon", "err_change_clan_emblem");
				return;
			}
			clan["icon"] = args["icon"];
		}

		/// <summary>Help asked for a running process of the player's (its action in the location): the clan sees the request.</summary>
		[Request("clanCallForHelp")]
		private void ClanCallForHelp(Session session, JToken args)
		{
			var clan = MyClan;
			var action = Player["location"]["actions"].FirstOrDefault(a => (int)a["objectId"] == (int)args["objectId"]);
			if (clan == null || action == null)
			{
				session.SendError("clanHelpRequest", "nothing to help with");
				return;
			}
			var helps = (JArray)clan["helps"];
			var request = new JObject
			{
				{ "userId", PlayerId }, { "name", Player["userInfo"]["name"] }, { "param", action["param"] }, { "count", 0 },
				{ "max", HelpMax }, { "time", 0 },
				{ "requestId", helps.Select(h => (long)h["requestId"]).DefaultIfEmpty(0).Max() + 1 },
				{ "action", new JObject { { "objectType", args["objectType"] }, { "actionType", args["actionType"] }, { "objectId", args["objectId"] }, { "param", action["param"] }, { "remainingTime", action["remainingTime"] }, { "isMain", true }, { "active", true } } },
			};
			helps.Add(request);
			session.Send("clanHelpRequest", request);
		}

		/// <summary>One help to another member's request, once a member: its count grows; a request helped to its max is gone.</summary>
		[Request("clanComeToHelp")]
		private void ClanComeToHelp(Session session, JToken args)
		{
			var helped = Help((int)args["userId"], (long)args["requestId"]);
			if (helped == null)
			{
				session.SendError("clanUserHelped", "no request " + args["requestId"]);
				return;
			}
			session.Send("clanUserHelped", helped);
		}

		[Request("clanComeToHelpAll")]
		private void ClanComeToHelpAll(Session session, JToken args)
		{
			var userIds = args["userIds"].Select(id => (int)id).ToArray();
			var requestIds = args["requestIds"].Select(id => (long)id).ToArray();
			var items = new JArray();
			for (var i = 0; i < requestIds.Length; i++)
			{
				var helped = Help(userIds[i], requestIds[i]);
				if (helped != null)
				{
					items.Add(helped);
				}
			}
			session.Send("clanUserHelpedAll", new JObject { { "items", items } });
		}

		private JObject Help(int userId, long requestId)
		{
			var clan = MyClan;
			var request = clan == null ? null : clan["helps"].FirstOrDefault(h => (long)h["requestId"] == requestId && (int)h["userId"] == userId && userId != PlayerId && !Helpers(h).Contains(PlayerId));
			if (request == null)
			{
				return null;
			}
			request["count"] = (int)request["count"] + 1;
			request["helpers"] = new JArray(Helpers(request).Append(PlayerId));
			if (ItemCount(ProwessItem) < Designation("clan_help_max_points_per_day"))
			{
				// The helper's points of the day and clan points, as the client counts them (ClanHelpManager.ParseUserHelped).
				AddItem(ProwessItem, 1, Designation("clan_help_points_reward"));
				AddItem(ClanPointsItem, 1, Designation("clan_help_points_reward"));
			}
			if ((int)request["count"] >= (int)request["max"])
			{
				request.Remove();
			}
			return new JObject { { "requestId", requestId }, { "count", request["count"] }, { "helperId", PlayerId } };
		}

		/// <summary>The members who have helped a request: it is not listed to them again, nor helped twice.</summary>
		private static IEnumerable<int> Helpers(JToken request)
		{
			return (request["helpers"] ?? new JArray()).Select(id => (int)id);
		}

		// The clan's prowess points, as the client counts them (ClanManager.ParseClanItems), and the shop's actions (GameActionType).
		private const int ProwessItem = 4001;
		private const int ClanPointsItem = 4002;
		private const int GameActionClanPurchase = 18;
		private const int GameActionClanBuy = 19;

		/// <summary>What a member of a clan reads of it beside its info: the members' help requests and the clan shop.</summary>
		private void SendClanHelpsAndShop(Session session)
		{
			session.Send("clanHelpRequests", new JObject { { "items", new JArray(MyClan["helps"].Where(h => !Helpers(h).Contains(PlayerId))) } });
			SendClanShop(session);
		}

		/// <summary>A new clan's shop: each item the design lets a clan stock (Clan, ClanPurchase), none in stock yet.</summary>
		private JObject NewClanShop()
		{
			var items = Design["initialization"]["requirements"].Where(r => (string)r["actor"] == "Clan" && (string)r["action"] == "ClanPurchase")
				.Select(r => new JObject { { "id", r["id"] }, { "level", r["level"] }, { "count", 0 } });
			return new JObject { { "items", new JArray(items) }, { "purchases", new JArray() } };
		}

		/// <summary>The clan shop, asked for each time its menu opens.</summary>
		[Request("clanShop")]
		private void ClanShop(Session session, JToken args)
		{
			if (MyClan != null)
			{
				SendClanShop(session);
			}
		}

		private void SendClanShop(Session session)
		{
			var clan = MyClan;
			session.Send("clanShop", clan["shop"]);
			session.Send("clanItems", new JObject { { "items", new JArray(new JObject { { "id", ProwessItem }, { "level", 1 }, { "count", clan["prowess"] } }) } });
		}

		private int ClanPrice(string action, JToken item)
		{
			var requirement = DesignRecord("requirements", "Clan", action, (int)item["id"], (int)item["level"]);
			return (int)requirement["items"][0]["value"] * (int)item["count"];
		}

		private static JToken ShopStock(JToken clan, JToken item)
		{
			return clan == null ? null : clan["shop"]["items"].FirstOrDefault(i => (int)i["id"] == (int)item["id"] && (int)i["level"] == (int)item["level"]);
		}

		/// <summary>The clan's leaders stock its shop with an item for the clan's prowess.</summary>
		[Request("clanPurchaseItem")]
		private void ClanPurchaseItem(Session session, JToken args)
		{
			var clan = MyClan;
			var item = args["item"];
			var stock = ShopStock(clan, item);
			if (stock == null || (int)Member(clan, PlayerId)["status"] < ClanLeader - 1 || ClanPrice("ClanPurchase", item) > (int)clan["prowess"])
			{
				session.SendError("clanShopPurchase", "vailor_points_buy_error");
				return;
			}
			clan["prowess"] = (int)clan["prowess"] - ClanPrice("ClanPurchase", item);
			stock["count"] = (int)stock["count"] + (int)item["count"];
			ClanShopPurchase(session, clan, item, GameActionClanPurchase);
		}

		/// <summary>A member buys an item of the clan shop's stock for the member's clan points; the item is the member's.</summary>
		[Request("clanBuyItem")]
		private void ClanBuyItem(Session session, JToken args)
		{
			var clan = MyClan;
			var item = args["item"];
			var stock = ShopStock(clan, item);
			var points = Player["location"]["items"].FirstOrDefault(i => (int)i["id"] == ClanPointsItem);
			if (stock == null || (int)stock["count"] < (int)item["count"] || points == null || (int)points["count"] < ClanPrice("ClanBuy", item))
			{
				session.SendError("clanShopPurchase", "vailor_points_buy_error");
				return;
			}
			var price = ClanPrice("ClanBuy", item);
			points["count"] = (int)points["count"] - price;
			stock["count"] = (int)stock["count"] - (int)item["count"];
			AddItem((int)item["id"], (int)item["level"], (int)item["count"]);
			ClanShopPurchase(session, clan, item, GameActionClanBuy);
			session.Send("removeItems", new JObject { { "items", new JArray(new JObject { { "id", ClanPointsItem }, { "level", 1 }, { "count", price } }) } });
			session.Send("addItems", new JObject { { "items", new JArray(item) } });
		}

		private void ClanShopPurchase(Session session, JObject clan, JToken item, int action)
		{
			var purchase = new JObject { { "userId", PlayerId }, { "name", Player["userInfo"]["name"] }, { "item", item }, { "action", action }, { "time", 0 } };
			((JArray)clan["shop"]["purchases"]).Add(purchase);
			session.Send("clanShopPurchase", purchase);
			session.Send("updateClanItems", new JObject { { "items", new JArray(new JObject { { "id", ProwessItem }, { "level", 1 }, { "count", clan["prowess"] } }) } });
		}

		/// <summary>The player's new name, for one rename item; an empty name is refused (nameError, as ErrorListener reads it).</summary>
		[Request("changeName")]
		private void ChangeName(Session session, JToken args)
		{
			var name = ((string)args["name"] ?? "").Trim();
			var item = Player["location"]["items"].FirstOrDefault(i => (int)i["id"] == (int)args["item"]["id"] && (int)i["level"] == (int)args["item"]["level"]);
			if (name.Length == 0 || item == null || (int)item["count"] < 1)
			{
				session.Send("nameError", new JObject { { "error", name.Length == 0 ? "name_error" : "err_change_name" }, { "type", 0 }, { "currentName", Player["userInfo"]["name"] } });
				return;
			}
			item["count"] = (int)item["count"] - 1;
			Player["userInfo"]["name"] = name;
			Player["location"]["ownerInfo"]["name"] = name;
			session.Send("changeName", new JObject { { "type", 0 }, { "currentName", name } });
		}

		private const int TopCompetition = 3; // the client's TopType.Competition

		/// <summary>The leaderboard asked for: the players (the player and the others) or the clans, by rating; in a competition's
		/// board (param1 its objectId) the player's row carries that competition's points.</summary>
		[Request("top")]
		private void Top(Session session, JToken args)
		{
			var me = Me;
			if ((int)args["type"] == TopCompetition)
			{
				me["rating"] = Player["competitions"].First(c => (int)c["objectId"] == (int)args["param1"])["rating"];
			}
			var players = new[] { me }.Concat(Player["others"].Cast<JObject>()).OrderByDescending(p => (int)p["rating"]).ToList();
			var clans = Clans.OrderByDescending(c => (int)c["rating"]).ToList();
			session.Send("top", new JObject
			{
				{ "playersType", args["playersType"] }, { "type", args["type"] }, { "param1", args["param1"] }, { "param2", args["param2"] },
				{ "remainingTime", 0 }, { "rewards", new JArray() }, { "rules", "" }, { "state", 0 },
				{ "users", new JArray(players.Select((p, i) => new JObject { { "id", p["id"] }, { "position", i + 1 }, { "name", p["name"] }, { "level", p["level"] }, { "status", p["status"] }, { "ratingChange", 0 }, { "rating", p["rating"] }, { "serverId", 1 }, { "icon", p["icon"] }, { "isPremium", false },
					{ "clanInfo", ClanShortInfo((int)p["id"]) } })) },
				{ "clans", new JArray(clans.Select((c, i) => new JObject { { "id", c["id"] }, { "position", i + 1 }, { "name", c["name"] }, { "icon", c["icon"] }, { "membersCount", c["members"].Count() }, { "rating", c["rating"] }, { "serverId", 1 }, { "region", c["region"] } })) },
				{ "userRatings", new JArray() },
			});
		}

		/// <summary>The clan wall: its messages, a new message from the player, a message taken down.</summary>
		[Request("clanWall")]
		private void ClanWall(Session session, JToken args)
		{
			var clan = MyClan;
			session.Send("clanWallMessages", new JObject { { "items", clan == null ? new JArray() : clan["wall"] } });
		}

		[Request("clanWallSendMessage")]
		private void ClanWallSendMessage(Session session, JToken args)
		{
			var clan = MyClan;
			var text = ((string)args["text"] ?? "").Trim();
			if (clan == null || text.Length == 0)
			{
				session.SendError("clanWallMessage", "clan_wall_error");
				return;
			}
			var wall = (JArray)clan["wall"];
			var message = new JObject { { "objectId", wall.Select(m => (int)m["objectId"]).DefaultIfEmpty(0).Max() + 1 }, { "text", text }, { "time", 0 }, { "sender", Me } };
			wall.Add(message);
			session.Send("clanWallMessage", message);
		}

		[Request("clanWallDeleteMessage")]
		private void ClanWallDeleteMessage(Session session, JToken args)
		{
			var clan = MyClan;
			var message = clan == null ? null : clan["wall"].FirstOrDefault(m => (int)m["objectId"] == (int)args["objectId"]);
			if (message == null)
			{
				session.SendError("clanWallMessageRemove", "no message " + args["objectId"]);
				return;
			}
			message.Remove();
			session.Send("clanWallMessageRemove", new JObject { { "objectId", args["objectId"] } });
		}

		private static void MarkRead(JToken list, long id)
		{
			var item = FindById(list, id);
			if (item != null)
			{
				item["isRead"] = true;
			}
		}

		private static void Remove(JToken list, long id)
		{
			var item = FindById(list, id);
			if (item != null)
			{
				item.Remove();
			}
		}
	}
}
