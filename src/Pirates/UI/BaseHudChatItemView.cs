/*
 * Fills one HUD chat row with time, sender and message. It fits the message label into the row
 * width left over after the name and time labels, and cuts it down with a trailing "..." when it
 * is too wide. SetContent writes the name and time first, so the width measurements in SetMessage
 * use the new labels. Update replays the stored message once, on its first call.
 */
namespace Pirates.UI
{
	using System.Text;
	using UnityEngine;
	using UnityEngine.UI;

	public class BaseHudChatItemView : MonoBehaviour
	{
		[SerializeField]
		private Text _timeText;
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _messageText;
		[SerializeField]
		private RectTransform _rectTransform;
		
		private bool _initialized;
		/// <summary>
		/// Last text passed to SetMessage, replayed by the first Update.
		/// </summary>
		private string _message;
		
		private void Update()
		{
			if (!_initialized)
			{
				_initialized = true;
				SetMessage(_message);
			}
		}

		public void SetContent(BaseHudChatItemEntity entity)
		{
			if (_timeText)
			{
				_timeText.text = entity.Time;
			}
			if (_nameText)
			{
				_nameText.text = entity.Name;
			}
			SetMessage(entity.Message);
		}

		private void SetMessage(string message)
		{
			_message = message;
			if (_messageText == null)
			{
				return;
			}

			// Free width is the row width minus each label's x offset plus its measured text
			// width, then minus the message's own x offset. For a 400 row, name at 10 measuring
			// 60, time at 5 measuring 40 and message at 8: 400 - 70 - 45 - 8 = 277. Dividing by
			// scaleFactor turns the generator's pixel widths into layout units.
			var size = _rectTransform.rect.size.x;

			var nameGeneration = _nameText.GetGenerationSettings(_nameText.rectTransform.rect.size);
			var nameSize = _nameText.cachedTextGenerator.GetPreferredWidth(_nameText.text, nameGeneration) / nameGeneration.scaleFactor;
			var timeGeneration = _timeText.GetGenerationSettings(_timeText.rectTransform.rect.size);
			var timeSize = _timeText.cachedTextGenerator.GetPreferredWidth(_timeText.text, timeGeneration) / timeGeneration.scaleFactor;

			size -= _nameText.rectTransform.anchoredPosition.x + nameSize;
			size -= _timeText.rectTransform.anchoredPosition.x + timeSize;
			size -= _messageText.rectTransform.anchoredPosition.x;
			
			// Resizes the message label to that width, keeping its height, before the message is
			// measured against it.
			_messageText.rectTransform.sizeDelta = new Vector2(size, _messageText.rectTransform.rect.height);

			var sizeDelta = _messageText.rectTransform.rect.size;
			var generator = _messageText.cachedTextGenerator;
			var generationSettings = _messageText.GetGenerationSettings(sizeDelta);
			var preferredWidth = generator.GetPreferredWidth(message, generationSettings) / generationSettings.scaleFactor;

			// Messages under four characters are shown as they are, even if too wide, because
			// truncation replaces three characters.
			if (preferredWidth < sizeDelta.x || message.Length < 4)
			{
				_messageText.text = message;
			}
			else
			{
				var tmp = new StringBuilder(message);
				// Drops the three characters before the last one and appends "...". For "abcdefgh"
				// this gives "abcdh...". The loop then removes "h", then "d", and so on, measuring
				// again after each removal. If nothing fits, only "..." remains.
				tmp.Remove(tmp.Length - 4, 3);
				tmp.Append("...");
				
				for (var i = tmp.Length - 4; i >= 0; i--)
				{
					tmp.Remove(i, 1);
					preferredWidth = generator.GetPreferredWidth(tmp.ToString(), generationSettings) / generationSettings.scaleFactor;
					if (preferredWidth <= sizeDelta.x)
					{
						break;
					}
				}

				_messageText.text = tmp.ToString();
			}
		}
	}
}
