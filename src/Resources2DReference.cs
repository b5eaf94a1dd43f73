using UnityEngine;

/// <summary>
/// Holds a 2D illustration, loaded from Resources/IllustrationAtlas/2D/&lt;name&gt;Atlas.
/// </summary>
public class Resources2DReference : MonoBehaviour
{
	public Sprite SpriteReference;
}
