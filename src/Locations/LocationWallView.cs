/*
 * Wall piece that shows one of its mesh variants (One, Left, Right, All). It points ModelRenderer
 * at the shown variant's Renderer, so the base view's shader, colour and damage changes act on the
 * visible mesh. SetThreeWalls shows Left, Right and All together, moves Left and Right to fixed
 * offsets and hides each one's first child mesh. ResetThreeWalls undoes those changes.
 */
using UnityEngine;
using Common.Utilities;
using DG.Tweening;

namespace Locations
{
    public class LocationWallView : LocationObjectView
    {
        public GameObject One;
        public GameObject Left;
        public GameObject Right;
        public GameObject All;

        /// <summary>
        /// Each variant setter activates one variant and deactivates the others, skipping any that
        /// are unassigned. ModelRenderer stays unchanged if the chosen variant is missing.
        /// </summary>
        public void SetOne()
        {
            if (One)
            {
                One.SetActive(true);
                ModelRenderer = One.GetComponent<Renderer>();
            }

            if (Left) { Left.SetActive(false); }
            if (Right) { Right.SetActive(false); }
            if (All) { All.SetActive(false); }
        }

        public void SetLeftEdge() { SetLeft(); }
        public void SetLeft()
        {
            if (One) { One.SetActive(false); }

            if (Left)
            {
                Left.SetActive(true);
                ModelRenderer = Left.GetComponent<Renderer>();
            }

            if (Right) { Right.SetActive(false); }
            if (All) { All.SetActive(false); }
        }

        public void SetRightEdge() { SetRight(); }
        public void SetRight()
        {
            if (One) { One.SetActive(false); }
            if (Left) { Left.SetActive(false); }
            if (Right)
            {
                Right.SetActive(true);
                ModelRenderer = Right.GetComponent<Renderer>();
            }

            if (All) { All.SetActive(false); }
        }

        public void SetAll()
        {
            if (One) { One.SetActive(false); }
            if (Left) { Left.SetActive(false); }
            if (Right) { Right.SetActive(false); }

            if (All)
            {
                All.SetActive(true);
                ModelRenderer = All.GetComponent<Renderer>();
            }
        }


        /// <summary>
        /// State saved by SetThreeWalls so that ResetThreeWalls can restore positions and partition
        /// renderers.
        /// </summary>
        Transform _leftTransform;
        Transform _righttransform;
        Vector3 _leftOriginPosition;
        Vector3 _rightOriginPosition;

        MeshRenderer _partitionLeftMeshRenderer;
        MeshRenderer _partitionRightMeshRenderer;


        /// <summary>
        /// Records the current local positions before moving Left to (2, 0, 0) and Right to (0, 0,
        /// -2).
        /// </summary>
        public void SetThreeWalls()
        {
            // All is optional here, as in the other variant setters.
            if (Left == null || Right == null)
                return;

            _leftTransform = Left.transform;
            _righttransform = Right.transform;
            _leftOriginPosition = _leftTransform.localPosition;
            _rightOriginPosition = _righttransform.localPosition;

            Left.SetActive(true);
            Right.SetActive(true);
            if (All) { All.SetActive(true); }

            Left.transform.localPosition = new Vector3(2f, 0, 0);
            Right.transform.localPosition = new Vector3(0, 0, -2f);

            var leftPartition = Left.transform.GetChild(0);
            var rightPartition = Right.transform.GetChild(0);
            // Partition renderers are hidden only when both first children exist, and
            // ResetThreeWalls needs both renderers in order to act.
            if (leftPartition != null && rightPartition != null)
            {
                _partitionLeftMeshRenderer = leftPartition.GetComponent<MeshRenderer>();
                if (_partitionLeftMeshRenderer != null)
                    _partitionLeftMeshRenderer.enabled = false;

                _partitionRightMeshRenderer = rightPartition.GetComponent<MeshRenderer>();
                if (_partitionRightMeshRenderer != null)
                    _partitionRightMeshRenderer.enabled = false;
            }
        }

        public void ResetThreeWalls()
        {
            // Does nothing unless SetThreeWalls has run and found both partition renderers. The
            // saved references are cleared after restoring, so a second call does nothing.
            if (Left == null || Right == null || _leftTransform == null || _righttransform == null ||
                _partitionLeftMeshRenderer == null || _partitionRightMeshRenderer == null)
                return;

            _partitionLeftMeshRenderer.enabled = true;
            _partitionRightMeshRenderer.enabled = true;

            Left.transform.localPosition = _leftOriginPosition;
            Right.transform.localPosition = _rightOriginPosition;

            _leftTransform = null;
            _righttransform = null;
            _partitionLeftMeshRenderer = null;
            _partitionRightMeshRenderer = null;
        }
    }
}
