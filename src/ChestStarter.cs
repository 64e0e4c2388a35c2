/*
 * Replays a chest animation by restarting the assigned Animator and setting its "chest" trigger;
 * it logs and returns when no Animator is assigned.
 */
using Common.Utilities;
using UnityEngine;
using Logger = Common.Utilities.Logger;

public class ChestStarter : MonoBehaviour {
    [SerializeField]
    Animator _chestAnimation;
    readonly string _chestTrigger = "chest";

    public void StartChestAnimation() {
        if (!_chestAnimation) {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_chestAnimation is null");
            return;
        }

        // Disabling and re-enabling the Animator resets it to its default state before the trigger
        // is set.
        _chestAnimation.enabled = false;
        _chestAnimation.enabled = true;
        _chestAnimation.SetTrigger(_chestTrigger);
    }
}
