using System;

namespace Common.Utilities.Console
{
	/// <summary>
	/// What the console windows ask of the game: send a typed command to the server, open the packet
	/// log, change quality, send the logs, and open the console.
	/// </summary>
	public interface IConsoleSelector
	{
		event Action<int> OnAccessLevelChange;

		void Send(string message);

		void SetQuality(int value);

		void ShowLogNet();

		void SendAllLogs(string v);

		void Open();
	}
}
