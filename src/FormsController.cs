/*
 * Shows at most one form at a time on a canvas. Key 1 or keypad 1 spawns the level-up form, 2 or
 * keypad 2 the VIP one, and each new form destroys the previous one.
 */
using UnityEngine;

public class FormsController : MonoBehaviour
{

    public Canvas Canvas;
    public GameObject LevelUpFormPrefab;
    public GameObject VipLevelUpFormPrefab;

    private GameObject CurrentForm;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
        {
            CreateForm(LevelUpFormPrefab);
        }
        if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
        {
            CreateForm(VipLevelUpFormPrefab);
        }
    }

    public void CreateForm(GameObject prefab)
    {
        if (CurrentForm != null)
            Destroy(CurrentForm);
        var go = Instantiate(prefab);
        go.transform.SetParent(Canvas.transform);
        // SetParent keeps the world position by default, so the prefab's local position is
        // reapplied relative to the canvas.
        go.transform.localPosition = prefab.transform.localPosition;
        CurrentForm = go;
    }
}
