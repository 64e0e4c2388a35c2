/*
 * Contract exposing two read-only string arrays, InfoProgress and InfoText.
 */
using Pirates.Managers;

namespace Records
{
	public interface IShowedInInfoWindow
	{
		string[] InfoProgress { get; }
		string[] InfoText { get; }
	}

}
