// Stands in for 2D Toolkit's tk2dBaseSprite: a sprite with colour, flip, scale and the name of its sprite.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public bool FlipX;

    public string SpriteName { get; private set; }

    public void SetSprite(string name) { SpriteName = name; }
}
