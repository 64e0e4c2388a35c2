/*
 * Pulses a selected item's tint once. Animate resets and enables the component. Update then moves
 * the value along |sin(πt)|, from 0 up to 1 and back to 0, and writes it scaled by _max into the
 * alpha of _TintColor. At the end it disables itself and raises COMPLETE. In edit mode it writes
 * the shared material instead of the renderer's own instance.
 */
using System;
using UnityEngine;

namespace Map
{
	[RequireComponent(typeof(MeshRenderer))]
	[DisallowMultipleComponent][ExecuteInEditMode]
	public class MapSelectedItemController : MonoBehaviour
	{
		[SerializeField]
		[Range(0.0f, 1.0f)]
		private float _max = 0.3f;

		[SerializeField]
		[Range(0.001f,10.0f)]
		private float _time = 1.0f;

		public event Action COMPLETE
		{
			add { _completeListener.Add(value); }
			remove { _completeListener.Remove(value); }
		}

		private float _value;
		private MeshRenderer _meshRender;
		private float _passedTime;
		private readonly OneListener _completeListener = new OneListener();

		private void Awake()
		{
			_meshRender = GetComponent<MeshRenderer>();
			// Starts disabled, so nothing animates until Animate is called.
			enabled = false;

			Value = 0f;
		}

		public void Animate()
		{
			Value = 0f;
			enabled = true;
			_passedTime = 0f;
		}
			
		public float Value
		{
			get { return _value; }
			set
			{
				_value = value;
				if(Application.isPlaying)
					_meshRender.material.SetColor("_TintColor", new Color(1, 1, 1, value * _max));
				else
					_meshRender.sharedMaterial.SetColor("_TintColor", new Color(1, 1, 1, value * _max));
			}
		} 

		private void Update()
		{
			// The frame time is divided by _time here and again below, so progress grows as
			// elapsed/_time²; _time 2 gives a 4 second pulse, _time 1 a 1 second pulse.
			float dt = Time.deltaTime / _time;
			_passedTime += dt;

			float nt = _passedTime / _time;
			nt = Mathf.Clamp01(nt);

			float value = Mathf.Abs(Mathf.Sin(nt * Mathf.PI));

			Value = value;
			
			// Clamped progress ends exactly at 1, where sin gives 0 and the tint returns to
			// transparent before listeners run.
			if (nt >= 1f)
			{
				_passedTime = 0f;
				enabled = false;

				_completeListener.Invoke();
			}
		}
	}
}
