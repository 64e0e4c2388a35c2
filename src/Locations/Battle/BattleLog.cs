/*
 * Appends each message, followed by a CRLF line break, to a text file on the current user's
 * desktop.
 */
using System.IO;
using System;

namespace Locations.Battle
{
	public class BattleLog
	{
		public BattleLog()
		{
		}

		public static void Log(string message)
		{
			message += "\r\n";
			File.AppendAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "BATTLE_UNITY_LOG.txt"), message);
		}
	}
}
