// Stands in for NGUI's UICamera: the event system that sends OnClick to the object touched.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public bool useTouch = true;

    // For the host: whether a touch on go reaches it. Every UICamera must take touches; an inactive
    // object, one without an enabled collider, one in a panel faded out (alpha 0) and one moved off the
    // screen (NGUI's units: pixels from its middle) get none.
    // An overlay (an active collider with no click or press handler: a blocker, a disabler) drawn over
    // go takes the touch instead; an overlay lies over its parent and what is laid before it in its parent,
    // and a backdrop (an overlay on the GUI layer as wide as the screen) over everything laid before it in the scene.
    // An open native dialog (AndroidDialog) is modal: it takes every touch.
    public static bool CanClick(GameObject go)
    {
        if (go == null || AndroidDialog.Pending != null || !Touchable(go) || !InView(go.transform)) return false;
        foreach (UICamera cam in FindObjectsOfType<UICamera>())
            if (!cam.useTouch || !cam.enabled) return false;
        int gui = LayerMask.NameToLayer("GUI"), laid = Engine.objects.IndexOf(go);
        foreach (BoxCollider b in FindObjectsOfType<BoxCollider>())
            if (b.gameObject.layer == gui && b.size.x >= Screen.width && IsOverlay(b.gameObject) && Engine.objects.IndexOf(b.gameObject) > laid)
                return false;
        for (Transform t = go.transform, below = null; t != null; below = t, t = t.parent)
        {
            bool over = below == null;
            foreach (Transform child in t)
            {
                if (child == below) over = true;
                else if (over && IsOverlay(child.gameObject)) return false;
            }
        }
        return true;
    }

    // For the host: not moved off the screen (NGUI's units: pixels from its middle).
    public static bool InView(Transform t) => Mathf.Abs(t.position.x) <= Screen.width && Mathf.Abs(t.position.y) <= Screen.height;

    static bool Faded(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponent<UIPanel>() is UIPanel panel && panel.alpha <= 0) return true;
        return false;
    }

    // Active, with an enabled collider, in no faded-out panel.
    static bool Touchable(GameObject go)
    {
        Collider c = go.GetComponent<Collider>();
        return c != null && c.enabled && go.activeInHierarchy && !Faded(go.transform);
    }

    static bool IsOverlay(GameObject go)
    {
        if (!Touchable(go)) return false;
        foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
            if (Engine.IsButton(m.GetType())) return false;
        return true;
    }
}
