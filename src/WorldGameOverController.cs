/*
 * Plays the game-over screen. Once any world notification clears, it runs a screen transition and
 * fades a label in and out on a curve. It then reveals a paper with a white-flash shader, the
 * title and reward widgets, the EXP and jewel rewards and finally the OK button. isPlaying blocks
 * a second Show and stays true until the OK button is enabled, and GameOverShown fires before the
 * animation starts.
 */
using UnityEngine;
using System.Collections;

public class WorldGameOverController : MonoBehaviour {

	public static event System.Action GameOverShown;

	bool isPlaying;
	public bool IsPlaying {
		get { return isPlaying; }
	}

	public UIPanel panel;
	public UILabel label;
	public AnimationCurve fadeCurve;

	public Shader defaultShader;
	public Shader whiteShader;
	/// <summary>
	/// Shader property ID for _Whiteness, cached in Start and set on both paper materials.
	/// </summary>
	int whiteness;

	void Start() {
		whiteness = Shader.PropertyToID("_Whiteness");
	}

	public void Show(WorldController world) {
		if(isPlaying) return;

		if(GameOverShown != null) GameOverShown();
		StartCoroutine(StartShowing(world));
	}

	public TransitionAnimator transition;

	public UISprite paper;
	public AzureTweener paperTweener;

	public UISprite paper2;
	public AzureTweener paperTweener2;

	public UIWidget title;
	public UIWidget reward;

	public UIWidget jewel;
	public AzureTweener jewelTweener;

	public UIWidget exp;
	public AzureTweener expTweener;

	public UIWidget ok;
	public UIButton okButton;

	public UILabel earnedGP;
	public UILabel earnedJewel;

	/// <summary>
	/// Copies earned GP and jewels from the saved campaign reward into the labels.
	/// </summary>
	void UpdateRewards() {
		CampaignReward campaignReward = Data.LoadCampaignReward();
		earnedGP.text = campaignReward.GP.ToString();
		earnedJewel.text = campaignReward.Jewel.ToString();
	}

	IEnumerator AnimatePaper2(float delay) {
		yield return new WaitForSeconds(delay);

		float t = 0;
		float dur = paperTweener2.duration;
		paperTweener2.Tween();

		while(t < dur) {
			t += Time.deltaTime;

			if(t > dur) t = dur;
			// Paper2 alpha and its whiteness both fall from 0.8 to 0 over the tweener's duration,
			// e.g. 0.4 halfway; the panel is refreshed each frame so the changed material value is
			// drawn.
			paper2.alpha = (1 - t / dur) * 0.8f;
			paper2.material.SetFloat(whiteness, paper2.alpha);

			panel.Refresh();
			yield return null;
		}
	}

	/// <summary>
	/// Activates the widget and raises alpha from 0 to 1; with scale set it also shrinks from 1.3
	/// to 1, e.g. 1.15 halfway.
	/// </summary>
	IEnumerator FadeInWidget(UIWidget widget, float dur, bool scale) {
		if(!widget.gameObject.activeSelf) widget.gameObject.SetActive(true);

		Vector3 start = new Vector3(1.3f, 1.3f, 1f);
		Vector3 end = Vector3.one;

		float t = 0;
		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			float tDur = t / dur;

			widget.alpha = tDur;
			if(scale) widget.transform.localScale = Vector3.Lerp(start, end, tDur);
			yield return null;
		}
	}

	IEnumerator StartShowing(WorldController world) {
		isPlaying = true;

		UpdateRewards();

		// Waits briefly, then until the world stops showing a notification, before the panel
		// appears.
		yield return new WaitForSeconds(0.3f);

		while(world.IsShowingNotif) yield return null;

		panel.gameObject.SetActive(true);

		paper.gameObject.SetActive(false);

		title.gameObject.SetActive(false);
		reward.gameObject.SetActive(false);

		jewel.gameObject.SetActive(false);
		exp.gameObject.SetActive(false);

		okButton.enabled = false;
		ok.gameObject.SetActive(false);

		label.alpha = 0;

		yield return null;

		AzureSoundManager2D.SetBGMVolume(0, 1);

		transition.Show();
		while(transition.IsAnimating) yield return null;

		yield return new WaitForSeconds(1);

		float t = 0;
		float duration = 1;

		AzureSoundManager2D.StopBGM();
		AzureSoundManager2D.PlaySFX("SFX_AnnihilatedAnthem");

		while(t < duration) {
			t += Time.deltaTime;

			if(t > duration) t = duration;
			label.alpha = fadeCurve.Evaluate(t / duration);

			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		t = 0;
		while(t < duration) {
			t += Time.deltaTime;

			if(t > duration) t = duration;
			label.alpha = fadeCurve.Evaluate(1 - (t / duration));

			yield return null;
		}

		paper.gameObject.SetActive(true);

		paperTweener.Reset();
		paperTweener2.Reset();

		// Paper starts with the white shader at whiteness 0.8 and returns to the default shader
		// only after paper2's flash coroutine finishes.
		paper.material.shader = whiteShader;
		paper.material.SetFloat(whiteness, 0.8f);
		panel.Refresh();

		paperTweener.Tween();
		StartCoroutine(FadeInWidget(paper, paperTweener.duration, false));

		AzureSoundManager2D.PlaySFX("REV3 quest-kertas");
		Coroutine pap = StartCoroutine(AnimatePaper2(0.4f));

		yield return new WaitForSeconds(0.4f);

		StartCoroutine(FadeInWidget(title, 0.1f, false));
		// Title and reward fade together over 0.1 s; only the reward fade is waited on.
		yield return StartCoroutine(FadeInWidget(reward, 0.1f, false));
		yield return pap;

		paper.material.shader = defaultShader;
		panel.Refresh();

		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		yield return StartCoroutine(FadeInWidget(exp, 0.3f, true));

		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		yield return StartCoroutine(FadeInWidget(jewel, 0.3f, true));

		yield return new WaitForSeconds(0.5f);

		yield return StartCoroutine(FadeInWidget(ok, 0.4f, false));

		okButton.enabled = true;
		isPlaying = false;
	}
}
