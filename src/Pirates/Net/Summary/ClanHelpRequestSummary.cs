/*
 * One clan help request: requester id and name, param, count against max, time, request id,
 * action.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanHelpRequestSummary
	{
		public int userId;

		public string name;

		public int param;

		public int count;

		public int max;

		public int time;

		public long requestId;

		public ActionSummary action;
	}
}
