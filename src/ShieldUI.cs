using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One armour icon of the HUD, filled or broken.
/// </summary>
public class ShieldUI : MonoBehaviour
{
    public Image image;
    public Sprite filledSprite;
    public Sprite brokenSprite;

    public void BreakShield()
    {
        image.sprite = brokenSprite;
    }

    public void FillShield()
    {
        image.sprite = filledSprite;
    }
}
