/*
 * Declares the ClanCreateSummary payload, a clan name and an error key, and a command whose
 * Execute takes it and does nothing.
 */
using Net;
using Records;
using UnityEngine;

namespace Net
{
	/// <summary>
	/// ErrorClanCreateCommand also takes this type as its payload and reads its error field.
	/// </summary>
	public class ClanCreateSummary
	{
		public string name;
		public string error;
	}

	public class ClanCreateCommand : INetCommand, INetCommand<ClanCreateSummary>
	{
		public ClanCreateCommand()
		{
		}

		public void Execute(ClanCreateSummary data)
		{
		}
	}
}
