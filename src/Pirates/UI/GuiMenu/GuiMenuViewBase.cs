/*
 * MonoBehaviour view for one GUI-menu button. It exposes its size, a settable label and a CLICK
 * event raised by its Button. AnimationShow activates the object and copies the serialized curve
 * with each key shifted to absolute time. Update then drives y from the start to the end position
 * along that copy, while x stays at the target x. UpdatePositionX lets the manager re-centre a
 * button without restarting its animation.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


namespace Pirates.UI.GuiMenu {
    public class GuiMenuViewBase : MonoBehaviour {

        public event Action CLICK {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        /// <summary>
        /// Size comes from the inner object's sizeDelta truncated to ints. It is Size.Zero without
        /// an inner object, so such a button adds no width to the row.
        /// </summary>
        public Size Size {
            get {
                if(_innerGameObject != null) {
                    Vector2 size = _innerGameObject.GetComponent<RectTransform>().sizeDelta;
                    return new Size((int)size.x, (int)size.y);
                }
                return Size.Zero;
            }
        }

        public virtual string NameText {
            set {
                if(_text != null) {
                    _text.text = value;
                }
            }
        }

        [SerializeField]
        private GameObject _innerGameObject;
        [SerializeField]
        protected RectTransform rectTransform;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private Button _button;

        [SerializeField]
        private AnimationCurve _curve;
        private AnimationCurve _tempCurve;
        private Vector2 _from;
        protected Vector2 _to;

        private float _difY;
        private OneListener _clickListener = new OneListener();

        /// <summary>
        /// Key times are offset by delay plus the current time. A key at 0.2 with delay 0.06 at
        /// Time.time 10 moves to 10.26, so Update can evaluate the copy directly with Time.time.
        /// </summary>
        public virtual void AnimationShow(float delay, Vector2 from, Vector2 to) {
            gameObject.SetActive(true);
            _from = from;
            _to = to;
            _difY = _to.y - _from.y;
            rectTransform.anchoredPosition = from;
            _tempCurve = new AnimationCurve();
            delay += Time.time;
            for(int i = 0; i < _curve.length; i++) {
                Keyframe frame = _curve[i];
                frame.time += delay;
                _tempCurve.AddKey(frame);
            }
        }

        public virtual void AnimationHide() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// _to.x is updated too, because Update rewrites x from _to every frame and would otherwise
        /// undo the move.
        /// </summary>
        public virtual void UpdatePositionX(float x) {
            rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
            _to = new Vector2(x, _to.y);
        }

        void Awake() {
            if(_button != null) {
                _button.onClick.AddListener(_clickListener.Invoke);
            }
        }

        /// <summary>
        /// Once a show has run, this writes the position every frame while the object is active.
        /// AnimationHide stops it by deactivating the object.
        /// </summary>
        void Update() {
            if(_tempCurve != null) {
                rectTransform.anchoredPosition = new Vector2(_to.x, _from.y + _difY * _tempCurve.Evaluate(Time.time));
            }
        }
    }
}
