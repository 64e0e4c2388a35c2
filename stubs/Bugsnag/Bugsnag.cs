// Stand-in for the Bugsnag Unity notifier: no crash reporting service here. The component and its settings are
// accepted and nothing is sent.
using UnityEngine;

public class Bugsnag : MonoBehaviour
{
	public enum LogSeverity
	{
		Error
	}

	public static LogSeverity NotifyLevel { get; set; }

	public static string ReleaseStage { get; set; }
}
