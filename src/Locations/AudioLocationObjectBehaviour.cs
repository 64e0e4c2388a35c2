/*
 * Finds the audio component among its children when none is assigned, then on initialization
 * injects its dependencies and hands it this object's location unit.
 */
using Injection;
using UnityEngine;

namespace Locations
{
    [ExecuteInEditMode]
    public class AudioLocationObjectBehaviour : LocationObjectBehaviour
    {

        [Inject]
        private IInject _inject;

        [SerializeField]
        private AudioLocationComponent _audioLocationComponent;

        private void Awake()
        {
			if (_audioLocationComponent == null) 
			{
				_audioLocationComponent = GetComponentInChildren<AudioLocationComponent> ();
			}
        }

        protected override void Initialize()
        {
            base.Initialize();
            if (null != _audioLocationComponent)
			{
				_inject.Inject(_audioLocationComponent);
                // The cast yields null when the location object is not a LocationUnit.
                _audioLocationComponent.LocationUnit = LocationObject as LocationUnit;
            }
        }
    }
}
