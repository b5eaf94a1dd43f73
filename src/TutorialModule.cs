using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tutorial steps. A module runs when TutorialController raises its moduleID: step
/// modules override HandleModuleChanged to Show(), scene modules run StartTrigger. Finishing is
/// reported with ThrowFinishedEvent, which also gives back the colliders the tutorial turned off.
/// Scene modules use the popups' panel, fade and tap helpers.
/// </summary>
public abstract class TutorialModule : PopupNotifModule {

	/* class variables */
	public static event Action<int> Finished;

	public int moduleID;

	// Colliders turned off by EnableColliders(false), shared by every module.
	private static List<Collider> disabledColliders = new List<Collider>();

	protected virtual void Start() {
		TutorialController.ModuleChanged += HandleModuleChanged;
	}

	protected virtual void OnDestroy() {
		TutorialController.ModuleChanged -= HandleModuleChanged;
	}

	protected virtual void HandleModuleChanged(int module) {
		if (module == moduleID) {
			Trigger();
		}
	}

	public override Coroutine Trigger() {
		return StartCoroutine(StartTrigger());
	}

	protected virtual IEnumerator StartTrigger() {
		yield break;
	}

	protected virtual IEnumerator StartShowing() {
		yield break;
	}

	protected virtual IEnumerator StartHiding() {
		yield break;
	}

	public Coroutine Show() {
		return StartCoroutine(StartShowing());
	}

	public Coroutine Hide() {
		return StartCoroutine(StartHiding());
	}

	protected void ThrowFinishedEvent() {
		EnableColliders(true);
		if (Finished != null) Finished(moduleID);
	}

	/// <summary>
	/// false turns off every enabled collider of the scene; true turns those back on.
	/// </summary>
	protected void EnableColliders(bool enable) {
		if (enable) {
			for (int i = 0; i < disabledColliders.Count; i++) {
				if (disabledColliders[i] != null) disabledColliders[i].enabled = true;
			}
			disabledColliders.Clear();
			return;
		}

		Collider[] colliders = FindObjectsOfType<Collider>();
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].enabled) {
				colliders[i].enabled = false;
				disabledColliders.Add(colliders[i]);
			}
		}
	}

	protected void DisableCollidersExcept(params Collider[] except) {
		EnableColliders(false);
		for (int i = 0; i < except.Length; i++) {
			except[i].enabled = true;
		}
	}

	protected Coroutine FadePanel(UIPanel target, bool fadeOut, float duration) {
		return StartCoroutine(StartFading(target, fadeOut, duration));
	}

	protected Coroutine Fade(UIWidget widget, bool fadeOut, float duration) {
		return StartCoroutine(StartFading(widget, fadeOut, duration));
	}

	/// <summary>
	/// Forward plays the tweener from its start; otherwise it plays back. Ends when it stops.
	/// </summary>
	protected Coroutine Tween(AzureTweener tweener, bool forward) {
		return StartCoroutine(StartTween(tweener, forward));
	}

	IEnumerator StartTween(AzureTweener tweener, bool forward) {
		if (forward) {
			tweener.Reset();
			tweener.Tween();
		}
		else {
			tweener.TweenBack();
		}

		while (tweener.IsTweening) {
			yield return null;
		}
	}
}
