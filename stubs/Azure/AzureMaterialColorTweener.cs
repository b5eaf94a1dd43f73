// Stands in for the maker's AzureMaterialColorTweener: fades its renderer's material colour between two colours.
using UnityEngine;

public class AzureMaterialColorTweener : AzureTweener
{
    public Color startColor = Color.white;
    public Color targetColor = new Color(1f, 1f, 1f, 0f);

    protected override void Apply(float k)
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null) r.material.color = Color.Lerp(startColor, targetColor, k);
    }
}
