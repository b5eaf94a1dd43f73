// Stands in for NGUI's UICamera: the event system that sends OnClick to the object touched.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public bool useTouch = true;

    // For the host: whether a touch on go reaches it. Every UICamera must take touches; an inactive
    // object or one whose collider is off gets none; an object without a collider counts as clickable.
    public static bool CanClick(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (UICamera cam in FindObjectsOfType<UICamera>())
            if (!cam.useTouch || !cam.enabled) return false;
        Collider c = go.GetComponent<Collider>();
        return c == null || c.enabled;
    }
}
