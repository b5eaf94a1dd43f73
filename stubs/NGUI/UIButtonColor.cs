// Stands in for NGUI's UIButtonColor: tints the widget on its object by the button's state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
    public Color disabledColor = Color.gray;
    public float duration = 0.2f;

    // Shows the state's colour at once (nothing is drawn to fade): disabled while the collider is off.
    public void UpdateColor(bool instant)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null) return;
        Collider c = GetComponent<Collider>();
        widget.color = c != null && !c.enabled ? disabledColor : defaultColor;
    }
}
