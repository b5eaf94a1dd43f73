using UnityEngine;
using System.Collections;

public class TutorialModule25 : TutorialModule {

	public GameObject root;
	public Transform pointer;
	
	
	private WorldController world;
	private bool isShown = false;
	
	
	public TutorialModule25(){}
	

	protected override void Start()
	{
		base.Start();
		world = GameObject.FindObjectOfType<WorldController>();
	}
	
	
	protected override IEnumerator StartShowing()
	{
		root.SetActive(true);
		
		Fortress capital = world.GetPlayerCapital(0);
		world.GoToFortress(capital);

		// Parenting the pointer to the player's capital makes it follow that fortress, and its
		// scale and 50-unit offset apply in the capital's local space.
		pointer.parent = capital.transform;
		pointer.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		pointer.localPosition = new Vector3(0.0f, 50.0f, 0.0f);
		
		isShown = true;
		StartCoroutine(EnableInput());
		yield return null;
	}

	
	protected override IEnumerator StartHiding()
	{
		// The pointer goes back under root before root is deactivated, so it is hidden along with
		// root.
		pointer.parent = root.transform;
		
		isShown = false;
		yield return null;
		root.SetActive(false);
	}

	
	protected override void HandleModuleChanged(int module)
	{
		if (module == moduleID)
		{
			Show();
		}
	}
	
	
	private IEnumerator EnableInput()
	{
		// A release only counts after a press seen while shown, so a click begun earlier does not
		// finish this step.
		bool pressed = false;
		while(isShown)
		{
			if(Input.GetMouseButtonDown(0))
			{
				pressed = true;
			}
			else if(pressed && Input.GetMouseButtonUp(0))
			{
				ThrowFinishedEvent();
				yield return Hide();
			}
			yield return null;
		}
	}
}
