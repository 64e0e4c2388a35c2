/*
 * Exposes the serialized CanvasGroup's alpha so a mediator can fade the whole view at once.
 */
using UnityEngine;

namespace Pirates.UI
{
    public sealed class EnemyMarchesHudView : Core.BehaviourComponent
    {
        [SerializeField] private CanvasGroup _canvasGroup;

        public float Alpha
        {
            get { return _canvasGroup.alpha; }
            set { _canvasGroup.alpha = value; }
        }
    }
}
