/*
 * Hero choice button on the quest panel. A click raises ButtonPressed with its heroIndex. Each
 * HeroChanged from GuildQuestController tints it with the pressed colour if the index matches,
 * otherwise with the normal colour.
 */
using UnityEngine;

public class GuildQuestSelectHeroButton : MonoBehaviour
{
	public static event System.Action<int> ButtonPressed;
	
	[Range(0, 1)]
	public int heroIndex = 0;
	public UIWidget sprite;
	public Color overlayColorNormal;
	public Color overlayColorPressed;

	// Use this for initialization
	void Start ()
	{
		GuildQuestController.HeroChanged += HandleHeroChanged;
	}
	
	void OnDestroy()
	{
		GuildQuestController.HeroChanged -= HandleHeroChanged;
	}
	
	private void HandleHeroChanged (int index)
	{
		sprite.color = index == heroIndex ? overlayColorPressed : overlayColorNormal;
	}
	
	void OnClick ()
	{
		if (ButtonPressed != null)
			ButtonPressed (heroIndex);
	}
}
