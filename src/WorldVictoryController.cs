/*
 * Plays the victory screen. While the tutorial is unfinished it marks it finished, fades a fixed
 * label in and out and loads the main menu. Otherwise it runs the same paper-reveal sequence as
 * the game-over screen, with the campaign hero illustration, a share button and an optional rate
 * prompt. isPlaying blocks a second Show until a path ends, and VictoryShown fires before either
 * path.
 */
using UnityEngine;
using System.Collections;

public class WorldVictoryController : MonoBehaviour {

	public static event System.Action VictoryShown;

	const string rateURL = "market://details?id=com.example.vimaladefensewarlord";

	bool isPlaying;
	public bool IsPlaying {
		get { return isPlaying; }
	}

	public UIPanel panel;
	public UILabel label;
	public AnimationCurve fadeCurve;
	public TransitionAnimator transition;

	public UISprite paper;
	public AzureTweener paperTweener;

	public UISprite paper2;
	public AzureTweener paperTweener2;

	public AzureTweener charTweener;
	public UIWidget title;
	public UIWidget reward;

	public UIWidget jewel;
	public AzureTweener jewelTweener;

	public UIWidget exp;
	public AzureTweener expTweener;

	public UIWidget ok;
	public UIButton okButton;
	public UIWidget fb;
	public UIButton fbButton;

	public Shader defaultShader;
	public Shader whiteShader;
	int whiteness;

	public AzureTweener[] tweeners;
	public float[] delays;
	public UI2DSprite illustration;

	public UILabel earnedGP;
	public UILabel earnedJewel;

	public FBShareButton fbShare;

	void Start() {
		whiteness = Shader.PropertyToID("_Whiteness");
	}

	AndroidRateUsPopUp rate;

	public void Show(ZenvonixConstants.STAGES lastStage) {
		if(isPlaying) return;

		if(VictoryShown != null) VictoryShown();

		if(!Data.IsFinishedTutorial()) {
			StartCoroutine(StartShowingTutorial());
		} else {
			StartCoroutine(StartShowing(lastStage));
		}
	}

	IEnumerator StartShowingTutorial() {
		isPlaying = true;

		// The tutorial is marked finished before any animation plays.
		Data.FinishTutorial();

		fbButton.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.3f);

		WorldController world = FindObjectOfType<WorldController>();
		while(world.IsShowingNotif) yield return null;

		panel.gameObject.SetActive(true);

		for(int i = 0; i < tweeners.Length; i++)
			tweeners[i].Reset();

		paper.gameObject.SetActive(false);

		label.alpha = 0;

		yield return null;

		AzureSoundManager2D.SetBGMVolume(0, 1);
		label.text = "TUTOrIAL FINISHED";

		transition.Show();
		while(transition.IsAnimating) yield return null;

		yield return new WaitForSeconds(1);

		float t = 0;
		float duration = 1;

		AzureSoundManager2D.StopBGM();
		AzureSoundManager2D.PlaySFX("SFX_VictoryAnthem2");

		while(t < duration) {
			t += Time.deltaTime;

			if(t > duration) t = duration;
			label.alpha = fadeCurve.Evaluate(t / duration);

			yield return null;
		}

		yield return new WaitForSeconds(1);

		t = 0;
		while(t < duration) {
			t += Time.deltaTime;

			if(t > duration) t = duration;
			label.alpha = fadeCurve.Evaluate(1 - (t / duration));

			yield return null;
		}

		// isPlaying is cleared just before the main menu loads, with no button to wait for.
		isPlaying = false;
		LoadingController.LoadLevel("MainMenu");
	}

	IEnumerator AnimatePaper2(float delay) {
		yield return new WaitForSeconds(delay);

		float t = 0;
		float dur = paperTweener2.duration;
		paperTweener2.Tween();

		while(t < dur) {
			t += Time.deltaTime;

			if(t > dur) t = dur;
			paper2.alpha = (1 - t / dur) * 0.8f;
			paper2.material.SetFloat(whiteness, paper2.alpha);

			panel.Refresh();
			yield return null;
		}
	}

	/// <summary>
	/// Activates the widget and raises alpha from 0 to 1; with scale set it shrinks from 1.3 to 1,
	/// e.g. 1.15 halfway.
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

	IEnumerator StartShowing(ZenvonixConstants.STAGES lastStage) {
		isPlaying = true;

		// Rewards and the hero illustration are filled in before the 0.3 s wait, while the panel
		// is still hidden.
		UpdateRewards();

		yield return new WaitForSeconds(0.3f);

		WorldController world = FindObjectOfType<WorldController>();
		while(world.IsShowingNotif) yield return null;

		illustration.gameObject.SetActive(false);
		paper.gameObject.SetActive(false);

		title.gameObject.SetActive(false);
		reward.gameObject.SetActive(false);

		jewel.gameObject.SetActive(false);
		exp.gameObject.SetActive(false);

		// Both buttons stay disabled and hidden until the end of the sequence.
		okButton.enabled = false;
		fbButton.enabled = false;
		ok.gameObject.SetActive(false);
		fb.gameObject.SetActive(false);

		panel.gameObject.SetActive(true);

		paperTweener.Reset();
		paperTweener2.Reset();

		label.alpha = 0;

		yield return null;

		AzureSoundManager2D.SetBGMVolume(0, 1);

		transition.Show();
		while(transition.IsAnimating) yield return null;

		yield return new WaitForSeconds(1);

		float t = 0;
		float duration = 1;

		AzureSoundManager2D.StopBGM();
		AzureSoundManager2D.PlaySFX("SFX_VictoryAnthem2");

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

		// Illustration and paper fade in over their tweeners' durations; the paper starts white at
		// 0.8 and returns to the default shader after paper2's flash finishes.
		paper.material.shader = whiteShader;
		paper.material.SetFloat(whiteness, 0.8f);
		panel.Refresh();

		charTweener.Reset();
		StartCoroutine(FadeInWidget(illustration, charTweener.duration, false));
		StartCoroutine(FadeInWidget(paper, paperTweener.duration, false));

		charTweener.Tween();
		paperTweener.Tween();
		AzureSoundManager2D.PlaySFX("REV3 quest-kertas");

		Coroutine pap = StartCoroutine(AnimatePaper2(0.4f));

		yield return new WaitForSeconds(0.4f);

		StartCoroutine(FadeInWidget(title, 0.1f, false));
		yield return StartCoroutine(FadeInWidget(reward, 0.1f, false));
		yield return pap;

		paper.material.shader = defaultShader;
		panel.Refresh();

		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		// Jewel scales in before EXP, the reverse of the game-over order.
		yield return StartCoroutine(FadeInWidget(jewel, 0.3f, true));

		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		yield return StartCoroutine(FadeInWidget(exp, 0.3f, true));

		yield return new WaitForSeconds(0.5f);

		bool noFB = false;
		if(!noFB) {
			// Share text names the map for lastStage; the share button fades in without being
			// waited on, alongside the OK button.
			fbShare.description = "I just finished " + ZenvonixConstants.MAP_NAMES[lastStage] + " skirmish map. Can you do the same?";
			StartCoroutine(FadeInWidget(fb, 0.4f, false));
		}

		yield return StartCoroutine(FadeInWidget(ok, 0.4f, false));
		// The rate prompt is offered only after the OK button has fully faded in.
		ShowRateUs();

		okButton.enabled = true;
		fbButton.enabled = true;

		isPlaying = false;
	}

	private void ShowRateUs () {
		// Returns without a popup unless Data.ShouldRate() returns true.
		if (!Data.ShouldRate()) {
			return;
		}

		// Subscribes onRatePopUpClose, which unsubscribes itself on the first result.
		rate = AndroidRateUsPopUp.Create(
			"Congratulation for winning the skirmish!",
			"Would you like to rate us?",
			rateURL
		);

		rate.OnComplete += this.onRatePopUpClose;
	}

	void onRatePopUpClose(AndroidDialogResult result) {
		rate.OnComplete -= this.onRatePopUpClose;

		// RATED and DECLINED both call Data.SaveRate; REMIND saves nothing, so ShouldRate is asked
		// again on a later victory.
		switch (result) {
			case AndroidDialogResult.RATED:
			case AndroidDialogResult.DECLINED:
			Data.SaveRate();
			break;
			case AndroidDialogResult.REMIND:
				break;
		}
	}

	/// <summary>
	/// Plays a tweener from reset and sets its own UIWidget's alpha to CurrentT / Duration each
	/// frame, e.g. 0.5 halfway.
	/// </summary>
	IEnumerator Animate(AzureTweener tweener) {
		UIWidget widget = tweener.GetComponent<UIWidget>();

		tweener.Reset();
		tweener.Tween();
		AzureSoundManager2D.PlaySFX("SFX_PopupClose");

		while(tweener.IsTweening) {
			widget.alpha = tweener.CurrentT / tweener.Duration;
			yield return null;
		}
	}

	void UpdateRewards() {
		// The illustration comes from Data.GetCampaignHero(0); unused assets are unloaded right
		// after the sprite is swapped.
		int heroID = Data.GetCampaignHero(0);
		string heroName = ZenvonixData.UnitDictionary[heroID].Name;

		illustration.sprite2D = ZenvonixData.Get2DIllustration(heroName);
		Resources.UnloadUnusedAssets();

		CampaignReward campaignReward = Data.LoadCampaignReward();
		earnedGP.text = campaignReward.GP.ToString();
		earnedJewel.text = campaignReward.Jewel.ToString();
	}
}
