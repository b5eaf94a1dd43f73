/*
 * Scales a set of NGUI widgets once at startup according to the screen aspect ratio, then removes
 * itself. ApplyPreview applies a chosen preset on demand.
 */
using UnityEngine;

[AddComponentMenu("MyScript/Adapter/NGUIScaleAdapter")]

public class NGUIScaleAdapter : MonoBehaviour {

    public enum TARGET
    {
        IPHONE = 0,
        IPHONE5 = 1,
        IPAD = 2,
    }

    public UIWidget[] Widgets;

    public Vector2 iPhone4Scale = new Vector2(0.845f, 0.845f);
    public Vector2 iPhone5Scale = new Vector2(1f, 1f);
    public Vector2 iPadScale = new Vector2(0.76f, 0.76f);

    void Awake()
    {
		float aspect = (float)Screen.width / (float)Screen.height;
		
		// 1136x640 gives 1.775 and uses iPhone5Scale, 960x640 gives 1.5 for iPhone4Scale, and
		// 1024x768 gives 1.33 for iPadScale. Below 1.3, including any portrait screen, nothing
		// changes.
		if(aspect >= 1.775f)
		{
            ApplyScale(iPhone5Scale);
		}
		else if(aspect >= 1.475f)
		{
            ApplyScale(iPhone4Scale);
		}
		else if(aspect >= 1.3f)
		{
            ApplyScale(iPadScale);
		}
        // Destroying the component right away means the scaling happens once per load.
        Object.Destroy(this);
    }

    void ApplyScale(Vector3 newScale)
    {
        if (Widgets != null && Widgets.Length > 0)
        {
            for (int i = 0; i < Widgets.Length; ++i)
            {
                // Multiplies the current size, so repeated calls compound; a width of 100 at 0.845
                // becomes 84 after truncation.
                Widgets[i].width = (int)(Widgets[i].width * newScale.x);
                Widgets[i].height = (int)(Widgets[i].height * newScale.y);
            }
        }
    }

    public void ApplyPreview(TARGET target)
    {
        switch(target)
        {
            case TARGET.IPHONE:
                ApplyScale(iPhone4Scale);
                break;
            case TARGET.IPHONE5:
                ApplyScale(iPhone5Scale);
                break;
            case TARGET.IPAD:
                ApplyScale(iPadScale);
                break;
        }
    }
}
