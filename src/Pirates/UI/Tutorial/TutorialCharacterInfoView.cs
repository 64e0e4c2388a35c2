/*
 * Holds the character portraits and one description label per character. Setting CharacterIndex
 * (1-based) activates only the matching portrait, and TxtDescription returns the label at that
 * position: index 2 activates Characters[1] and returns Descriptions[1].
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Tutorial
{
    public sealed class TutorialCharacterInfoView : TutorialView
    {
        public ButtonLabel BtnAction;
		public GameObject[] Characters;
		public Text[] Descriptions;
        private int _characterIndex;
		public int CharacterIndex
		{
			set
			{
				_characterIndex = value;
				var index = 1;
				foreach(var character in Characters)
				{
					character.SetActive(index++ == _characterIndex);
				}
			}
		}

		public Text TxtDescription
		{
			get { return Descriptions[_characterIndex - 1]; }
		}
    }
}
