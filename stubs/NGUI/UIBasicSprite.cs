// Stands in for NGUI's UIBasicSprite: a sprite widget that can be partly filled.
public class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}
