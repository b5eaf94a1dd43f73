/*
 * Resizes a UI2DSprite so one side follows the sprite's texture aspect ratio while the other side
 * stays fixed. It runs at Start, at the end of the frame after each enable, or from the inspector
 * context menu.
 */
using UnityEngine;
using System.Collections;

public class NGUI2DSpriteWidthAdjuster : MonoBehaviour
{
    public UI2DSprite sprite;
    public bool adjustAtStart = true;
    public bool adjustOnEnable = true;
    public bool adjustWidth = true;

    void Start()
    {
        if (adjustAtStart) Adjust();
    }
    void OnEnable()
    {
        if (adjustOnEnable) {
            // Deferred to the end of the frame. On first activation OnEnable runs before Start, so
            // Adjust can run twice, giving the same result both times.
            StartCoroutine(AdjustLate());
        }
    }
    private IEnumerator AdjustLate()
    {
        yield return new WaitForEndOfFrame();
        Adjust();
    }
    private void Adjust()
    {
        if (adjustWidth) AdjustWidth();
        else AdjustHeight();
    }

    /// <summary>
    /// Adjust sprite width to follow image's aspect ratio
    /// </summary>
    [ContextMenu("Auto-Adjust Width")]
    public void AdjustWidth()
    {
        // Falls back to the UI2DSprite on this GameObject when none is assigned.
        if (!sprite) sprite = GetComponent<UI2DSprite>();

        // Example: a 200x100 texture rect gives ratio 2, so a height of 45 sets width to 90;
        // fractional results are floored.
        Rect r = sprite.sprite2D.textureRect;

        // Get img's aspect ratio
        float ratio = r.width / r.height;

        // Change sprite size
        sprite.width = Mathf.FloorToInt(sprite.height * ratio);
    }

    /// <summary>
    /// Adjust sprite height to follow image's aspect ratio
    /// </summary>
    [ContextMenu("Auto-Adjust Height")]
    public void AdjustHeight()
    {
        if (!sprite) sprite = GetComponent<UI2DSprite>();

        Rect r = sprite.sprite2D.textureRect;

        // Get img's aspect ratio
        float ratio = r.height / r.width;

        // Change sprite size
        sprite.height = Mathf.FloorToInt(sprite.width * ratio);
    }
}
