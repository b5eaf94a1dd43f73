/*
 * Runs the shop screen's entry and exit, and the switch between its main and fusion menus, using
 * groups of AzureTweeners, a leprechaun tween and a fade of the panel's alpha. Show and Hide start
 * the leprechaun tween, the menu tweens and the fade together, then wait for the fade and for each
 * tween in turn. Only ShowFirst and HideAll set isAnimating, and while it is set the four public
 * entry points return null. isTop is true while the main menu is up and false while the fusion
 * menu is. Start must cache the buttons and particles before any show or hide, because every path
 * loops over them.
 */
using UnityEngine;
using System.Collections;

public class ShopController : MainMenuGUIController {

	public UIPanel shopPanel;
	public GameObject shopRoot;

	public AzureTweener leprechaun;
	public AzureTweener[] tweeners;
	public AzureTweener[] fusionMenuTweeners;

	private UIButtonScale[] scales;
	private ParticleSystem[] particles;

	/// <summary>
	/// While an entry or exit is running, Show, Hide, ShowFusion and ShowTop do nothing. The menu
	/// swaps never set this flag.
	/// </summary>
	private bool isAnimating	= false;
	private bool isTop			= false;

	public bool IsTop {
		get { return isTop; }
	}

	private void Start () {
		// Passing true includes inactive children, so buttons and particles under a menu that is
		// hidden now are found too.
		scales 		= shopPanel.gameObject.GetComponentsInChildren<UIButtonScale>(true);
		particles 	= shopPanel.gameObject.GetComponentsInChildren<ParticleSystem>(true);
	}

	public override Coroutine Show () {
		if (!isAnimating)
		{
			AzureSoundManager2D.PlaySFX("SFX_DoorBell");
			// Turns the background music down to 0.4 while the shop is open. Hide sets it back to
			// 1.
			AzureSoundManager2D.SetBGMVolume(0.4f, true);
			return StartCoroutine(ShowFirst());
		}
		return null;
	}

	public override Coroutine Hide () {
		if (!isAnimating) {
			AzureSoundManager2D.SetBGMVolume(1, true);
			return StartCoroutine(HideAll());
		}
		return null;
	}

	public Coroutine ShowFusion () {
		if (!isAnimating) {
			return StartCoroutine(SwapToFusion());
		}
		return null;
	}

	public Coroutine ShowTop () {
		if (!isAnimating) {
			return StartCoroutine(SwapToMain());
		}
		return null;
	}

	/// <summary>
	/// Hides one menu fully before showing the other, so the two menus never tween at the same
	/// time.
	/// </summary>
	private IEnumerator SwapToFusion () {
		yield return StartCoroutine(HideMainShop());
		yield return StartCoroutine(ShowFusionShop());
	}

	private IEnumerator SwapToMain () {
		yield return StartCoroutine(HideFusionShop());
		yield return StartCoroutine(ShowMainShop());
	}

	#region Show/hide Shop
	private IEnumerator ShowFirst () {
		isAnimating = true;
		shopRoot.SetActive(true);

		Coroutine tweenLepre 	= StartCoroutine(TweenLeprechaun(true));
		Coroutine tween 		= StartCoroutine(ShowMainShop());

		// The fade lasts for the leprechaun's Duration, so the panel reaches full alpha as that
		// tween is due to end. After that, the coroutine waits for both tween coroutines.
		yield return StartCoroutine(FadePanel(false, leprechaun.Duration));

		yield return tweenLepre;
		yield return tween;

		isTop = true;
		isAnimating = false;
	}

	private IEnumerator HideAll () {
		isAnimating = true;

		Coroutine hideLepre 	= StartCoroutine(TweenLeprechaun(false));
		Coroutine hideMain 		= StartCoroutine(HideMainShop());
		Coroutine hideFusion	= StartCoroutine(HideFusionShop());

		yield return StartCoroutine(FadePanel(true, leprechaun.Duration));

		yield return hideLepre;
		yield return hideMain;
		yield return hideFusion;

		// The root is deactivated only after all three hide tweens have finished, so none of them
		// is cut off.
		shopRoot.SetActive(false);
		isAnimating = false;
	}
	#endregion

	#region Show/hide Main Shop
	private IEnumerator ShowMainShop () {
		// Particles and the button scale effects stay off while the menu moves, and are switched
		// back on only once the tween ends.
		EnableParticles(false);
		EnableButtonScales(false);
		// TweenMainShop has already started the coroutine, and yielding its Coroutine waits until
		// it finishes.
		yield return TweenMainShop(true);
		EnableParticles(true);
		EnableButtonScales(true);
		
		isTop = true;
	}

	private IEnumerator HideMainShop () {
		EnableParticles(false);
		EnableButtonScales(false);
		yield return TweenMainShop(false);
	}

	private Coroutine TweenMainShop (bool show) {
		return StartCoroutine(TweenTweeners(tweeners, show));
	}
	#endregion

	#region Show/hide Fusion Shop
	private IEnumerator ShowFusionShop () {
		EnableParticles(false);
		EnableButtonScales(false);
		yield return TweenFusionShop(true);
		EnableParticles(true);
		EnableButtonScales(true);

		isTop = false;
	}

	private IEnumerator HideFusionShop () {
		EnableParticles(false);
		EnableButtonScales(false);
		yield return TweenFusionShop(false);
	}

	private Coroutine TweenFusionShop (bool show) {
		return StartCoroutine(TweenTweeners(fusionMenuTweeners, show));
	}
	#endregion

	#region Util
	private void EnableParticles (bool show) {
		for (int i = 0; i < particles.Length; i++) {
			if (show) particles[i].Play();
			else particles[i].Stop();
		}
	}

	private void EnableButtonScales (bool enable) {
		for (int i = 0; i < scales.Length; i++) {
			scales[i].enabled = enable;
		}
	}

	/// <summary>
	/// With fade true, alpha goes from 1 to 0; with false, from 0 to 1. Example: duration 0.5 and a
	/// deltaTime of 0.2 give t = 0.2, 0.4, then 0.5 after clamping, so a fade-in sets alpha to 0.4,
	/// 0.8, 1. If duration is 0 or less, the loop never runs and alpha stays as it was.
	/// </summary>
	private IEnumerator FadePanel (bool fade, float duration) {
		float t = 0;
		while (t < duration) {
			t += Time.deltaTime;
			if (t > duration) t = duration;
			shopPanel.alpha = fade ? (1 - t / duration) : (t / duration);
			yield return null;
		}
	}

	private IEnumerator TweenLeprechaun (bool show) {
		if (show) {
			leprechaun.Reset();
			leprechaun.Tween();
		} else {
			leprechaun.TweenBack();
		}

		while (leprechaun.IsTweening) yield return null;
	}

	/// <summary>
	/// Showing activates and restarts every tweener. Hiding plays back only the tweeners that are
	/// active. Either way, the coroutine waits only for the last tweener it started. An empty
	/// array, or one with no active entries when hiding, skips the wait. After a hide, every
	/// tweener's object is deactivated.
	/// </summary>
	private IEnumerator TweenTweeners (AzureTweener[] tweeners, bool show) {
		AzureTweener lastTweener = null;
		if (show) {
			for (int i = 0; i < tweeners.Length; i++) {
				tweeners[i].gameObject.SetActive(true);

				lastTweener = tweeners[i];
				tweeners[i].Reset();
				tweeners[i].Tween();
			}
		} else {
			for (int i = 0; i < tweeners.Length; i++) {
				if (!tweeners[i].gameObject.activeSelf)
					continue;
				
				lastTweener = tweeners[i];
				tweeners[i].TweenBack();
			}
		}

		if (lastTweener != null) {
			while (lastTweener.IsTweening) yield return null;
		}

		if (!show) {
			for (int i = 0; i < tweeners.Length; i++) {
				tweeners[i].gameObject.SetActive(false);
			}
		}
	}
	#endregion

}
