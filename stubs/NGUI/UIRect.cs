// Stands in for NGUI's UIRect: the base of widgets and panels, with an alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // The alpha on screen: its own times that of the nearest panel above (a panel's own included).
    public float finalAlpha
    {
        get
        {
            for (Transform t = this is UIPanel ? transform.parent : transform; t != null; t = t.parent)
            {
                UIPanel panel = t.GetComponent<UIPanel>();
                if (panel != null) return alpha * panel.finalAlpha;
            }
            return alpha;
        }
    }
}
