// Stands in for NGUI's UIButton: a coloured button whose normal sprite shows on the sprite of its object, and which runs
// the handlers the scene lists in onClick when clicked while enabled.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }

    string mNormalSprite;

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }
}
