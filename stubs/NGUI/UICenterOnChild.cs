// Stands in for NGUI's UICenterOnChild: centres a scroll view on one of its children.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;

    public GameObject centeredObject { get; private set; }

    // Springs the scroll view above so that target comes to where the view's origin started.
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        UIScrollView view = null;
        for (Transform t = transform; t != null && view == null; t = t.parent) view = t.GetComponent<UIScrollView>();
        if (view == null)
        {
            if (onFinished != null) onFinished();
            return;
        }
        Vector3 to = view.start - (target.position - view.transform.position);
        SpringPanel.Begin(view.gameObject, to, springStrength).onFinished = () => { if (onFinished != null) onFinished(); };
    }
}
