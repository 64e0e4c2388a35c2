/*
 * Wraps the component a tutorial pointer aims at behind one interface: world position, rotation, a
 * size Rect, and whether the target is UI drawn without a world camera. TargetRectTranformProxy
 * serves RectTransforms and reports their rect centre. TargetLocationTransformProxy serves scene
 * objects and takes its size from a SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Tutorial
{
	public abstract class TargetProxy
	{
		#region Fields
		protected readonly Component _component;
		#endregion
		#region .ctor
		protected TargetProxy(Component component)
		{
			this._component = component;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Uses Unity's overloaded null test, so it turns false once the component is destroyed;
		/// the pointer behaviours then clear their target.
		/// </summary>
		public bool IsAlive { get { return null != this._component; } }

		public virtual Vector3 position { get { return this._component.transform.position; } }

		public Quaternion rotation { get { return this._component.transform.rotation; } }

		public GameObject gameObject {get { return (null != this._component) ? this._component.gameObject : null; } }

		public abstract Rect Rect { get; }

		public abstract bool IsUseUICamera { get; }
		#endregion
		#region Methods
		public Vector2 InverseTransformPoint(Vector3 worldPoint)
		{
			return (Vector2)this._component.transform.InverseTransformPoint(worldPoint);
		}
		#endregion

	}

	public sealed class TargetRectTranformProxy : TargetProxy
	{
		#region Fields
		private Canvas _canvas;
		#endregion
		#region .ctor
		public TargetRectTranformProxy(RectTransform transform) : base(transform) { }
		#endregion
		#region Properties

		public override bool IsUseUICamera
		{
			// True makes the pointer behaviours pass a null camera to WorldToScreenPoint.
			get { return true; }
		}

		/// <summary>
		/// Rect in the transform's local units.
		/// </summary>
		public override Rect Rect { get { return (this._component as RectTransform).rect; } }

		/// <summary>
		/// When either pivot axis differs from 0.5 the offset to the rect's world centre is added;
		/// a centred pivot returns the transform position as is.
		/// </summary>
		public override Vector3 position
		{
			get
			{
				RectTransform transform = this._component as RectTransform;
				if (null == transform)
				{
					return Vector3.zero;
				}
				Vector3 pos = Vector3.zero;
				if (transform.pivot.x != 0.5f || transform.pivot.y != 0.5f)
				{
					Vector3[] corners = new Vector3[4];
					// Corners come bottom-left, top-left, top-right, bottom-right, so entries 0
					// and 2 span the rect. A 100 by 50 rect with pivot (0,0) at the origin gives a
					// centre offset of (50, 25).
					transform.GetWorldCorners(corners);
					Rect r = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x,
						corners[2].y - corners[0].y);
					pos = new Vector3(r.center.x, r.center.y, transform.position.z) - transform.position;
				}
				return (transform.position + pos);
			}
		}
		#endregion
	}

	public sealed class TargetLocationTransformProxy : TargetProxy
	{
		#region Fields
		private readonly SpriteRenderer renderer;
		#endregion
		#region .ctor
		public TargetLocationTransformProxy(Transform transform) : base(transform)
		{
			// GetComponentsInChildren also searches the object itself; GetComponent is a second
			// try when no renderer is found.
			SpriteRenderer[] renderers = transform.GetComponentsInChildren<SpriteRenderer>();
			renderer = renderers.Length > 0 ? renderers[0] : null;
			renderer = (null == renderer) ? transform.GetComponent<SpriteRenderer>() : renderer;
		}
		#endregion
		#region Properties
		public override Rect Rect
		{
			// Sprite rect in texture pixels.
			get { return renderer.sprite.rect; }
		}

		public override bool IsUseUICamera
		{
			get { return false; }
		}
		#endregion
	}
}
