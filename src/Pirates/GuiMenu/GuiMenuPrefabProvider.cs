/*
 * Supplies a mediator with its view by loading a prefab, instantiating it hidden into the GUI_MENU
 * layer and attaching it. Provide starts the load. When the prefab is ready, SetTarget binds the
 * mediator and raises COMPLETE with the prefab path. UnProvide detaches the mediator and unloads
 * the prefab. A flag lets a load that finishes after UnProvide clean up instead of binding.
 */
using System;
using MVC;
using MVC.Mediator;
using MVC.Unity;
using UnityEngine;

namespace Pirates.GuiMenu {
    public class GuiMenuPrefabProvider<T> : IDisposable, IMediatorProvider<T>
        where T : MonoBehaviour {

        private OneListener<String> _compleListener = new OneListener<string>();
        public event Action<String> COMPLETE {
            add { _compleListener.Add(value); }
            remove { _compleListener.Remove(value); }
        }

        [Injection.Inject]
        private IPrefabManager _prefabManager;
        [Injection.Inject]
        private IUILayers _layers;
        private readonly string _prefabPath;
        private IGuiMenuMediator<T> _mediator;
        private PrefabResult _prefab;
        private T _target;
        private bool _unprovided;

        public GuiMenuPrefabProvider(string prefabPath) {
            _prefabPath = prefabPath;
        }

        #region IMediatorProvider<T> Members
        public void Dispose() {
            _prefabManager = null;
        }

        /// <summary>
        /// _unprovided is cleared first, so a load started now binds the mediator even if an
        /// earlier UnProvide ran.
        /// </summary>
        public void Provide(object mediator, Type expected) {
            _unprovided = false;
            _mediator = (IGuiMenuMediator<T>)mediator;
            LoadPrefab();
        }

        public void UnProvide() {
            _unprovided = true;
            // The mediator is released only when a view was actually attached. The prefab is
            // unloaded whenever one was requested.
            if(_mediator != null && _target != null) {
                _mediator.UnMediate();
                _mediator.Target = null;
                _mediator = null;
                _target = null;
            }
            if(_prefab != null) {
                _prefab.Unload(true);
                _prefab = null;
            }
        }
        #endregion

        /// <summary>
        /// A prefab already loaded binds at once. Otherwise binding waits for the prefab's COMPLETE
        /// event.
        /// </summary>
        void LoadPrefab() {
            _prefab = _prefabManager.Get(_prefabPath);
            if(_prefab.IsCompleted) {
                SetTarget(_prefab);
            } else {
                _prefab.COMPLETE += SetTarget;
            }
        }

        /// <summary>
        /// If UnProvide ran while loading, this path finishes the cleanup for the late result. On
        /// an error result no target is set and COMPLETE is not raised.
        /// </summary>
        void SetTarget(PrefabResult result) {
            if(_unprovided) {
                UnProvide();
                return;
            }

            if(!_prefab.IsError) {
                _target = _prefab.Instantiate().GetComponent<T>();
                if(_target != null) {
                    // The instance starts inactive. The view becomes visible only when
                    // AnimationShow activates it.
                    _target.gameObject.SetActive(false);
                    _layers.GetLayer(UILayer.GUI_MENU).Add(_target);
                }
                _mediator.Target = _target;
                _mediator.Mediate(_target);
                _compleListener.Invoke(_prefabPath);
            }
        }
    }
}
