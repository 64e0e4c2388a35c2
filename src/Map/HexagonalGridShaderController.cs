/*
 * Fades the "_HexAlpha" float on the renderer's shared material between 0 and MaxAlpha. FadeIn and
 * FadeOut set the direction and enable the component. Update then steps the value each frame and
 * disables itself at the target. Because the material is shared, every renderer using it fades
 * together.
 */
using UnityEngine;
using System;

namespace Map
{
	[RequireComponent(typeof(MeshRenderer))]
	public class HexagonalGridShaderController : MonoBehaviour
	{
		private Material _material;

		[Range(0.0001f, 1.0f)]
		public float FadeInTime = 1.0f;
	
		[Range(0.0001f, 5.0f)]
		public float FadeOutTime = 1.0f;
		
		[Range(0, 1.0f)]
		public float MaxAlpha = 0.5f;

		private float _value;
	
		private bool _isFadeIn;
	
		void Awake()
		{
			_value = 0.0f;
			// use shared material to be modified in editor mode too
			_material = this.GetComponent<MeshRenderer>().sharedMaterial;
		}
	
		void Update()
		{
			if (_isFadeIn)
			{
				// Stops once within 1e-06 of the target, which clamping in Value makes exact; with
				// MaxAlpha 0.5 and FadeInTime 1, fading in takes about 0.5 seconds.
				if (Math.Abs(_value - MaxAlpha) > 1e-06f)
				{
					Value += Time.deltaTime / FadeInTime;
				}
				else
				{
					this.enabled = false;
				}
			}
			else
			{
				if (Math.Abs(_value) > 1e-06f)
				{
					Value -= Time.deltaTime / FadeOutTime;
				}
				else
				{
					this.enabled = false;
				}
			}
		}

		public float Value
		{
			set
			{
				// Clamped to the range 0 to MaxAlpha before being stored and sent to the shader.
				if (value < 0f)
				{
					value = 0f;
				}
				if (value > MaxAlpha)
				{
					value = MaxAlpha;
				}
				_value = value;
				_material.SetFloat("_HexAlpha", value);
			}

			get
			{
				return _value;
			}
		}

		public void FadeIn()
		{
			_isFadeIn = true;
			this.enabled = true;
		}

		public void FadeOut()
		{
			_isFadeIn = false;
			this.enabled = true;
		}
	}
}
