/*
 * An answer chat item with a star rating. Initialize wires the stars, and a star click raises
 * CHANGE_RATING_MESSAGE with this message's id and the chosen star count. SetStarsCount shows a
 * stored rating without raising that event.
 */
using System;
using Pirates.Components;
using UnityEngine;

namespace Pirates.UI.Views
{
    public class AnswerQuestionChatItemView : QuestionChatItemBaseView
    {
        [SerializeField] private StarsComponent _starsComponent;
        
        private readonly OneListener<int, int> _onChangeRatingMessage = new OneListener<int, int>();

        public event Action<int, int> CHANGE_RATING_MESSAGE
        {
            add { _onChangeRatingMessage.Add(value); }
            remove { _onChangeRatingMessage.Remove(value); }
        }

        public override void Initialize()
        {
            base.Initialize();
            _starsComponent.Initialize();
            _starsComponent.STAR_CLICK += OnStarClick;
        }
        
        private void OnStarClick(int stars)
        {
            _onChangeRatingMessage.Invoke(_id, stars);
        }
        
        public void SetStarsCount(int value)
        {
            _starsComponent.SetStars(value);
        }
    }
}
