/*
 * Briefly shows one of several hint labels: it fades the panel in over 0.15 s, holds it for tLeft
 * seconds, then fades it out and deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HintPanelController : MonoBehaviour
{
	public enum HINT
	{
		MARCH_NO_EP, MARCH_NO_UNIT
	}
	
	/// <summary>
	/// Maps each hint to the index of its label in labels. ChangeLabel activates only that label.
	/// </summary>
	private Dictionary<HINT, int> hintIndex = new Dictionary<HINT, int> {{HINT.MARCH_NO_EP, 0}, {HINT.MARCH_NO_UNIT, 1}};

	public UIPanel panel;
	public UILabel[] labels;
	
	private bool isInterpolating;
	
	private float tLeft = 1;

	// Use this for initialization
	void Start ()
	{
	}
	
	private void ChangeLabel (int index)
	{
		for (int i = 0; i < labels.Length; i++)
			labels [i].gameObject.SetActive (i == index);
	}
	
	public void Show (HINT hint)
	{
		// A Show during a running display only restarts the one-second hold. The label already
		// shown stays, even for a different hint.
		tLeft = 1;
		if (!isInterpolating) {
			ChangeLabel (hintIndex [hint]);
			StartCoroutine (Interpolate ());
		}
	}
	
	private IEnumerator Interpolate ()
	{
		isInterpolating = true;
		
		panel.gameObject.SetActive (true);
		
		float t = 0;
		float dur = 0.15f;
		while (t < dur && isInterpolating) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			panel.alpha = t/dur;
			yield return null;
		}
		
		while (tLeft > 0) {
			tLeft -= Time.deltaTime;
			if (tLeft < 0)
				tLeft = 0;	
			yield return null;
		}
		
		t = 0;
		while (t < dur && isInterpolating) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			panel.alpha = 1 - t/dur;
			yield return null;
		}
		panel.gameObject.SetActive (false);
		isInterpolating = false;
	}
}
