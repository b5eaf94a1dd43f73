// Stands in for the maker's AzurePositionTweener: moves its transform between two anchor transforms.
using UnityEngine;

public class AzurePositionTweener : AzureTweener
{
    public Transform startPosition;
    public Transform targetPosition;

    protected override void Apply(float k)
    {
        Vector3 a = startPosition.position;
        transform.position = a + (targetPosition.position - a) * k;
    }
}
