/*
 * Base button component that turns the Unity Button's onClick into an OnClick event passing this
 * behaviour. On disable it snaps its animator and icon back to unit scale and the Normal state, so
 * the button is re-enabled at rest. The Animator is found on this object or a child and cached,
 * and the icon falls back to a child named Image under it. The Button property is virtual, so
 * subclasses can redirect the subscription.
 */
using UnityEngine;
using System;

namespace UnityEngine.UI
{
    public class ButtonBehaviour : MonoBehaviour
    {
        protected const string kNormalAnimationStateName = "Normal";
        public const string _targetChildName = "Image";

        [SerializeField]
        Transform _iconTransform;

        Animator _animator;
        Action<ButtonBehaviour> _onClick;

        /// <summary>
        /// The first handler added registers OnBtnClicked with the Button once, and removing the
        /// last handler unregisters it.
        /// </summary>
        public event Action<ButtonBehaviour> OnClick
        {
            add
            {
                bool wasEmpty = null == this._onClick;
                this._onClick += value;
                if (wasEmpty && null != this._onClick)
                {
                    this.onClick.AddListener(OnBtnClicked);
                }
            }
            remove
            {
                this._onClick -= value;
                if (null == this._onClick)
                {
                    this.onClick.RemoveListener(OnBtnClicked);
                }
            }
        }

        Transform IconTransform
        {
            get
            {
                if (!this._iconTransform && this.Animator.transform.childCount > 0)
                {
                    // FindChild searches direct children only; a miss leaves the field empty, so
                    // the search repeats on the next access.
                    this._iconTransform = this.Animator.transform.FindChild(_targetChildName);
                }

                return this._iconTransform;
            }
        }

        Animator Animator
        {
            get
            {
                if (null == this._animator)
                {
                    this._animator = this.GetComponent<Animator>();

                    if (null == this._animator)
                    {
                        this._animator = this.GetComponentInChildren<Animator>();
                    }
                }

                return this._animator;
            }
        }

        protected virtual Button Button
        {
            // Not cached; fetched on each access.
            get { return this.GetComponent<Button>(); }
        }

        public Button.ButtonClickedEvent onClick
        {
            get { return this.Button.onClick; }
        }

        protected virtual void OnDisable()
        {
            // Also guards IconTransform, which reads the Animator's transform.
            if (null == this.Animator)
            {
                return;
            }

            this.Animator.transform.localScale = Vector3.one;

            if (this.IconTransform)
            {
                this._iconTransform.localScale = Vector3.one;
            }
            this.Animator.Play(kNormalAnimationStateName);
        }

        public void SetDisabled(bool value)
        {
            // Requires a ShaderSwitcher on this object and passes the value unchanged, true when
            // disabling.
            GetComponent<ShaderSwitcher>().Switch(value);
        }

        void OnBtnClicked()
        {
            // Handlers receive this component, so one handler can serve several buttons.
            this._onClick.SafeInvoke(this);
        }
    }
}
