/*
 * Routes NGUI clicks on option-menu buttons to one shared OptionPanelController, chosen by the
 * action set on each button.
 */
using UnityEngine;

[AddComponentMenu("World/OptionButton")]

public class OptionButton : MonoBehaviour
{
	static OptionPanelController option;
    public ACTION action;

    public enum ACTION
    {
        Resume,
        Option,
        MainMenu,
        BGM,
        SFX,
        MainMenuNoSave
    }
	
	void Awake ()
	{
		// The panel reference is static, so the first button's search serves all later ones.
		if(!option)
		{
			option = FindObjectOfType(typeof(OptionPanelController)) as OptionPanelController;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnClick ()
	{
        // BGM and SFX have no case here, so clicks on them do nothing.
        switch (action)
        {
            case ACTION.Resume:
                option.UnShow();
            break;

            case ACTION.MainMenu:
                // Leaving for the main menu is ignored until the tutorial is finished.
                if (Data.IsFinishedTutorial())
                {
                    ExitController.Instance.Show();
                }
            break;

            case ACTION.MainMenuNoSave:
                AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2]);
                option.GoToMainMenu(false);
            break;

            case ACTION.Option:
                option.Show();
            break;
        }
	}
}
