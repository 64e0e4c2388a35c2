/*
 * Identifies by id the clan request being revoked.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanRevokeRequestSummary
	{
		public int id;
	}
}
