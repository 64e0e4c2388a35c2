/*
 * Group output mode: off, text only, or text with audio.
 */
namespace Pirates.Managers {
	public enum GroupMode {
		OFF,
		ONLY_TEXT,
		TEXT_AND_AUDIO
	}
}
