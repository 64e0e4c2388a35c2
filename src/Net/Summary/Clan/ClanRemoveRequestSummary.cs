/*
 * Identifies by user id the clan request being removed.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Net.Summary.Clan
{
	public class ClanRemoveRequestSummary
	{
		public int userId;
	}
}
