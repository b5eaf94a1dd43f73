// Stands in for the maker's AzureScaleTweener: scales its transform between the local scales of two transforms.
using UnityEngine;

public class AzureScaleTweener : AzureTweener
{
    public Transform startScale;
    public Transform targetScale;

    protected override void Apply(float k)
    {
        Vector3 a = startScale.localScale;
        transform.localScale = a + (targetScale.localScale - a) * k;
    }
}
