/*
 * Holds three serialized sprites, a 0.2 threshold and an IsEnemy flag; ObjectUIController sets
 * IsEnemy and calls SetNormalView through its own members.
 */
using UnityEngine;

public class ProgressBarAddon : MonoBehaviour
{
    [SerializeField]
    private Sprite _greenSprite;
    [SerializeField]
    private Sprite _orangeSprite;
    [SerializeField]
    private Sprite _redSprite;

    public bool IsEnemy { get; set; }

    float currentValue;
    float _thresholdValue = 0.2f;

    public void OnProgressBarValueChange()
    {
        if (this.currentValue > this._thresholdValue)
            return;
        if (this.currentValue <= this._thresholdValue)
            return;
    }

    public void SetNormalView()
    {
    }
}
