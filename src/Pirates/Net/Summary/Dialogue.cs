/*
 * Defines the dialogue types: a header with text, a read flag and a talker; a single message with
 * its dialogue and message ids; a talker's message list; and a wrapper of headers.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class Dialogue {
		public long id;
		public int time;
		public string text;
		public bool isRead;
		public ShortPlayerInfo talker;

		public Dialogue() {
		}
	}

	/// <summary>
	/// Pairs a talker with one message.
	/// </summary>
	public class DialogueMesasageSummary {
		public ShortPlayerInfo talker;
		public DialogueMessage message;

		public DialogueMesasageSummary() {
		}
	}

	public class DialogueMessage {
		public int time;
		public string text;
		public long dialogueId;
		public int messageId;
		public int from;
	}

	public class DialogueMessages {
		public ShortPlayerInfo talker;
		public DialogueMessage[] messages;
	}

	public class Dialogues {
		public Dialogue[] items;
	}
}
