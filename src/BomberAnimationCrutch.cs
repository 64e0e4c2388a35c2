/*
 * Toggles three optional parts of a unit's look: the bomb and shadow objects through SetActive,
 * and the model through its Renderer's enabled flag, so the GameObject keeps running. Each
 * Show/Hide pair does nothing when its serialized reference is unassigned or destroyed.
 */
using UnityEngine;

public class BomberAnimationCrutch : MonoBehaviour
{
    [SerializeField] private GameObject _bomb;
    [SerializeField] private GameObject _shadow;
    [SerializeField] private Renderer _render;
    public void HideBomb()
    {
        if (_bomb)
        {
            _bomb.SetActive(false);
        }
    }

    public void ShowBomb()
    {
        if (_bomb)
        {
            _bomb.SetActive(true);
        }
    }
    public void HideShadow()
    {
        if (_shadow)
        {
            _shadow.SetActive(false);
        }

    }

    public void ShowShadow()
    {
        if (_shadow)
        {
            _shadow.SetActive(true);
        }
    }

    public void HideModel()
    {
        if(_render)
        {
            _render.enabled = false;
        }
    }

    public void ShowModel()
    {
        if (_render)
        {
            _render.enabled = true;
        }
    }
}
