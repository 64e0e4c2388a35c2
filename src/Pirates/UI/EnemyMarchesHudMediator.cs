/*
 * Makes the enemy-marches HUD pulse. Mediate stores the view and calls Show, which activates it
 * and starts a two-second fade up to full alpha. Each tween's completion starts the opposite fade,
 * so alpha swings between 1 and 0 until Hide kills the tweens and deactivates the view.
 */
using DG.Tweening;
using MVC.Mediator;
using MVC.Notification;
using System;
using UnityEngine;

namespace Pirates.UI
{
    public sealed class EnemyMarchesHudMediator : IMediator, INotificationMediator<EnemyMarchesHudView>, IMediator<EnemyMarchesHudView>, IDisposable
    {
        public EnemyMarchesHudView Target { get; set; }

        public void Dispose()
        {
        }

        public void Mediate(object value)
        {
            Target = (EnemyMarchesHudView)value;

            Show();
        }

        public void UnMediate()
        {
        }

        public void Show()
        {
            if (null == Target) { return; }
            Target.gameObject.SetActive(true);
            OnHideTweenComplete();
        }

        private void OnHideTweenComplete()
        {
            var sequence = DOTween
                .To(() => Target.Alpha, x => Target.Alpha = x, 1f, 2f)
                .SetEase(Ease.Flash)
                .OnComplete(OnShowTweenComplete);
            // Tagging the tween with this mediator as its id is what lets DOTween.Kill(this) in
            // Hide stop the loop.
            sequence.SetId(this);
        }

        private void OnShowTweenComplete()
        {
            var sequence = DOTween
                .To(() => Target.Alpha, x => Target.Alpha = x, 0f, 2f)
                .SetEase(Ease.Flash)
                .OnComplete(OnHideTweenComplete);
            sequence.SetId(this);
        }

        public void Hide()
        {
            DOTween.Kill(this);

            if (null == Target) { return; }
            Target.gameObject.SetActive(false);
        }
    }
}
