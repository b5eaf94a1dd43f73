using UnityEngine;

/// <summary>
/// Keeps a tk2d sprite drawn in the order of the NGUI panel it sits in: its render queue follows
/// the panel's depth from NGUI's starting queue, one above the panel or, with behind, one below.
/// </summary>
public class Tk2dNGUIDrawOrder : MonoBehaviour
{
	private const int startingRenderQueue = 3000;

	public Renderer sprite;
	public UIPanel panel;

	public void UpdateDrawOrder(bool behind)
	{
		sprite.material.renderQueue = startingRenderQueue + panel.depth + (behind ? -1 : 1);
	}
}
