// Stands in for NGUI's UIWidget: a drawn rectangle with colour, depth and size; its alpha is the colour's.
using UnityEngine;

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public Material material;

    public override float alpha { get { return color.a; } set { color.a = value; } }
}
