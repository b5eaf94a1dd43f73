// Stands in for NGUI's UIPanel: groups the widgets below it, with a depth and an alpha they inherit.
public class UIPanel : UIRect
{
    public int depth;
    public bool widgetsAreStatic;

    public override float alpha { get; set; } = 1f;

    // There is no renderer, so there are no draw calls to rebuild.
    public void Refresh() { }
}
