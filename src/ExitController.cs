using UnityEngine;

/// <summary>
/// The options' leave prompt: YES saves the world and goes to the main menu, NO stays.
/// </summary>
[AddComponentMenu("World/ExitController")]

public class ExitController : MonoBehaviour
{
	public static ExitController Instance { get; private set; }

	private OptionPanelController option;
	private AndroidDialog dialog;

	void Awake ()
	{
		Instance = this;
		option = FindObjectOfType(typeof(OptionPanelController)) as OptionPanelController;
	}

	void OnDestroy ()
	{
		Instance = null;
	}

	public void Show ()
	{
		dialog = AndroidDialog.Create("Notice", "Save and go back to the main menu?");
		dialog.OnComplete += OnDialogClose;
	}

	private void OnDialogClose (AndroidDialogResult result)
	{
		dialog.OnComplete -= OnDialogClose;

		if (result == AndroidDialogResult.YES)
		{
			option.GoToMainMenu(true);
		}
	}
}
