/*
 * Slides a skill-name banner in and out. Both calls stop any running animation first and return
 * the new coroutine so callers can wait for it. Show activates the panel and HideSkillName
 * deactivates it after sliding back.
 */
using UnityEngine;
using System.Collections;

public class SkillNameController : MonoBehaviour {
	public UIPanel panel;
	public UILabel skillNameLabel;
	public AzurePositionTweener skillNameTweener;

	// Use this for initialization
	void Start () {
	}

	public Coroutine Show(string skillName) {
		// Stopping first keeps a pending hide from turning the panel off after it is shown again.
		StopAllCoroutines();
		panel.gameObject.SetActive(true);
		return StartCoroutine(ShowSkillNamePanel(skillName));
	}

	public Coroutine HideSkillName() {
		StopAllCoroutines();
		return StartCoroutine(HideSkillNamePanel());
	}

	private IEnumerator ShowSkillNamePanel(string skillName) {
		skillNameLabel.text = skillName;
		skillNameTweener.Tween();
		while (skillNameTweener.IsTweening) {
			yield return null;
		}
	}

	private IEnumerator HideSkillNamePanel() {
		skillNameTweener.TweenBack();
		while (skillNameTweener.IsTweening) {
			yield return null;
		}
		// The panel turns off only once the reverse tween reports it has finished.
		panel.gameObject.SetActive(false);
	}
}
