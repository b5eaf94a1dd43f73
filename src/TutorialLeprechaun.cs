using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Explains the leprechaun the first time it shows up. Shown(true) holds WorldController's round
/// change until the player has tapped the dialog away (Shown(false)).
/// </summary>
[AddComponentMenu("World/TutorialLeprechaun")]
public class TutorialLeprechaun : MonoBehaviour {
	public static event Action<bool> Shown;
	
	/* class variables */
	public UIPanel panel;
	
	private void Start() {
		LeprechaunController.LeprechaunShowing += HandleLeprechaunShowing;
	}
	
	private void OnDestroy() {
		LeprechaunController.LeprechaunShowing -= HandleLeprechaunShowing;
		LeprechaunController.LeprechaunFinishAnimating -= HandleFinishAnimating;
	}
	
	private void HandleLeprechaunShowing(bool firstTime) {
		if (!firstTime || Data.LoadLeprechaunInfo()) return;
		
		if (Shown != null) Shown(true);
		LeprechaunController.LeprechaunFinishAnimating += HandleFinishAnimating;
	}
	
	private void HandleFinishAnimating() {
		LeprechaunController.LeprechaunFinishAnimating -= HandleFinishAnimating;
		StartCoroutine(StartShowing());
	}
	
	private IEnumerator StartShowing() {
		panel.gameObject.SetActive(true);
		yield return StartCoroutine(FadePanel(true));
		
		// A release counts only after a press made while the dialog is up.
		bool isTapping = false;
		while (!(isTapping && Input.GetMouseButtonUp(0))) {
			if (Input.GetMouseButtonDown(0)) isTapping = true;
			yield return null;
		}
		AzureSoundManager2D.PlaySFX("SFX_Assign");
		
		yield return StartCoroutine(FadePanel(false));
		panel.gameObject.SetActive(false);
		
		Data.SaveLeprechaunInfo();
		if (Shown != null) Shown(false);
	}
	
	private IEnumerator FadePanel(bool fadeIn) {
		float t = 0f;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = fadeIn ? t / dur : 1f - t / dur;
			yield return null;
		}
	}
}
