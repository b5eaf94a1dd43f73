/*
 * Toggles the option panel and loads the MainMenu scene, saving the world through the inherited
 * world reference first only when asked.
 */
using UnityEngine;

[AddComponentMenu("World/OptionPanelController")]

public class OptionPanelController : WorldManager
{
	public GameObject OptionPanel;
	
	// Use this for initialization
	protected override void Start ()
	{
	}
	
	public void Show()
	{
		OptionPanel.SetActive(true);
	}
	
	public void UnShow()
	{
		OptionPanel.SetActive(false);
	}

    public void GoToMainMenu(bool save)
    {
        if (save)
        {
            world.SaveWorld();
        }
        
        LoadingController.LoadLevel("MainMenu");
    }
}
