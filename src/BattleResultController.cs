using UnityEngine;
using System.Collections;

/// <summary>
/// The result window of a campaign battle: the outcome, the resources and crowns won. Its button
/// (BattleResultButton) returns to the world map.
/// </summary>
[AddComponentMenu("Ingame/BattleResultController")]
public class BattleResultController : MonoBehaviour {
	public UIPanel panel;
	public UILabel title;
	public UILabel gold;
	public UILabel stone;
	public UILabel crown;
	public AzureTweener tweener;

	private bool isAnimating;

	public bool IsAnimating {
		get { return isAnimating; }
	}

	void Awake() {
		panel.gameObject.SetActive(false);
	}

	public void Show(bool win, Resource reward, int crown) {
		StartCoroutine(StartShowing(win, reward, crown));
	}

	private IEnumerator StartShowing(bool win, Resource reward, int crownCount) {
		isAnimating = true;
		title.text = win ? "VICTORY" : "DEFEAT";
		gold.text = reward.gold.ToString();
		stone.text = reward.stone.ToString();
		crown.text = crownCount.ToString();

		panel.gameObject.SetActive(true);
		tweener.Reset();
		tweener.Tween();
		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");

		// The window fades in while it tweens into place.
		float dur = tweener.Duration;
		float t = 0f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = t / dur;
			yield return null;
		}
		while (tweener.IsTweening) {
			yield return null;
		}
		isAnimating = false;
	}
}
