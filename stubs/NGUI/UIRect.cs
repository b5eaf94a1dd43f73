// Stands in for NGUI's UIRect: the base of widgets and panels, with an alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // The alpha on screen: its own times that of the nearest rect above (a widget's own panel included).
    public float finalAlpha
    {
        get
        {
            UIPanel own = this is UIPanel ? null : GetComponent<UIPanel>();
            if (own != null) return alpha * own.finalAlpha;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null) return alpha * rect.finalAlpha;
            }
            return alpha;
        }
    }
}
