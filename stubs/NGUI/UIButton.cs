// Stands in for NGUI's UIButton: a coloured button whose normal sprite shows on the sprite of its object.
public class UIButton : UIButtonColor
{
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
