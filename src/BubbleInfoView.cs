/*
 * Positions a text bubble above a target RectTransform and keeps its horizontal span within the
 * root canvas. Its arrow stays pointing at the target's x. Position math is done in canvas
 * reference units and then converted back. The bubble hides when the mouse button is released
 * while something other than the target is selected, and when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class BubbleInfoView : MonoBehaviour 
{
	[SerializeField]
	private Text _text;

	[SerializeField]
	private RectTransform _arrowTransform;

	[Range(1f, 1000f)]
	[SerializeField]
	private float _itemWidth = 400f;

	protected GameObject _item;
	private Vector2 _defaultArrowPosition;
	private CanvasScaler _canvasScaler;

	public virtual void SetData (string text, RectTransform rectTransf)
	{
		if (!rectTransf)
		{
			return;
		}
		IsVisible = true;
		_item = rectTransf.gameObject;

		if (_text)
		{
			_text.text = text;
		}

		if (!_canvasScaler)
		{
			// Cached from the first target's root; the scale factors below require a CanvasScaler
			// there.
			_canvasScaler = rectTransf.root.gameObject.GetComponent<CanvasScaler> ();
		}
		// Reference-to-screen ratios; a 1080 reference on a 540-pixel screen gives kX = 2.
		float kX = _canvasScaler.referenceResolution.x / Screen.width;
		float kY = _canvasScaler.referenceResolution.y / Screen.height;

		transform.SetParent (rectTransf, false);
		Vector3 itemPosition = rectTransf.position;
		itemPosition.x *= kX;
		itemPosition.y *= kY;

		// Raises the bubble by half the target's height plus offSet.y, in reference units. With y
		// = 100, kY = 2 and height 80: 200 + 40 = 240, then 240 / 2 = 120.
		itemPosition.y += rectTransf.rect.height / 2 + offSet.y;
		itemPosition.x /= kX;
		itemPosition.y /= kY;

		transform.position = itemPosition;

		RectTransform rootTransform = rectTransf.root as RectTransform;
		float rootRightEdge = rootTransform.position.x * kX - rootTransform.rect.width / 2;
		float rootLeftEgde = rootTransform.position.x * kX + rootTransform.rect.width / 2;
		RectTransform itemTransform = transform as RectTransform;
		// Uses the configured _itemWidth, not the bubble's actual rect.
		float itemLeftEdge = itemTransform.position.x * kX - _itemWidth / 2;
		float itemRightEgde = itemTransform.position.x * kX + _itemWidth / 2;

		float margin = 0;
		// If both edges overflow, the second check overrides this margin.
		if (itemLeftEdge < rootRightEdge)//вышло за правую границу
		{
			margin = rootRightEdge - itemLeftEdge;
		}
		if (itemRightEgde > rootLeftEgde) //вышло за левую границу
		{
			margin = rootLeftEgde - itemRightEgde;
		}
		margin /= kX;
		itemPosition.x += margin;
		transform.position = itemPosition;

		if (_arrowTransform)
		{
			Vector3 arrowPos = _arrowTransform.position;
			// Subtracting margin undoes the shift, so the arrow stays at the target's x.
			arrowPos.x = itemPosition.x - margin;
			_arrowTransform.position = arrowPos;
		}
	}

	public virtual void SetData (Dictionary<int, string> levelToName, RectTransform rectTransf)
	{
		SetData (string.Empty, rectTransf);
	}

	protected bool IsVisible
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			if (IsVisible != value)
			{
				gameObject.SetActive (value);
			}
		}
	}

	public Vector2 offSet
	{
		get;
		set;
	}

	private void LateUpdate ()
	{
		if (Input.GetKeyUp (KeyCode.Mouse0) && EventSystem.current.currentSelectedGameObject != _item)
		{
			IsVisible = false;
		}
	}

	private void OnDisable ()
	{
		IsVisible = false;
	}
}
