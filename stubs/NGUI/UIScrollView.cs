// Stands in for NGUI's UIScrollView: content that is dragged about and can go back to its start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    internal Vector3 start;

    void Start() { start = transform.localPosition; }

    public void ResetPosition()
    {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
        transform.localPosition = start;
    }
}
