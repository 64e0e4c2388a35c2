/*
 * Clan request entry: the sender's detailed player info and a time.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanRequestSummary
	{
		public DetailedPlayerInfo sender;

		public int time;
	}
}
