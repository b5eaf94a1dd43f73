/*
 * Plays the chest-opening sequence: fade in, box flash, reveal of the unit or item, then a
 * finishing tween. Purchases from the shop are queued and played one at a time. The OpenBoxButton
 * event closes the panel, and after the close either the next queued chest opens or, once the
 * queue is empty, the stored callback runs. isAnimating blocks both closing and new openings
 * during an opening or a fade, while isOpeningAnim keeps a second queue runner from starting.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// A queued request: the chest sprite name and the unit or equipment id to reveal.
/// </summary>
public class BoxAnimData {
	public string box;
	public int id;

	public BoxAnimData(string box, int id) {
		this.box = box;
		this.id = id;
	}
}

public class OpenBoxController : MonoBehaviour {

	public UIPanel panel;
	public UIWidget background;

	public AzureTweener boxTweener;
	public AzureTweener itemTweener;
	public AzureTweener cupidTweener;
	public AzureTweener charTweener;

	public ParticleSystem glow;
	public ParticleSystem lightParticle;
	public ParticleSystem lightParticle2;

	public UISprite boxSprite;
	public UISprite itemSprite;
	public UISprite frameSprite;
	public UISprite charSprite;
	public UISprite unlockSprite;

	public Shader defaultShader;
	public Shader whiteShader;
	/// <summary>
	/// Shader property id, cached in Awake and used with SetFloat to drive the white-flash amount.
	/// </summary>
	private int whiteness;

	/// <summary>
	/// True throughout StartOpening and Fade; while it is set, Close does nothing and Animate
	/// returns without starting an opening.
	/// </summary>
	private bool isAnimating;
	public bool IsAnimating { get { return isAnimating; } }

	public AnimationCurve glowCurve;
	public UISprite lightBox;
	public UISprite lightEq;
	public UISprite lightChar;
	private UISprite glowing;

	/// <summary>
	/// Queue of purchased chests; the head entry stays in the list until its opening finishes.
	/// </summary>
	private List<BoxAnimData> animList;
	private bool isOpeningAnim;

	/// <summary>
	/// Holds only the most recent callback; StartClosing invokes it only when the queue is empty
	/// after a fade.
	/// </summary>
	private System.Action FinishedCallback;

	private void Awake() {
		whiteness = Shader.PropertyToID("_Whiteness");
		animList = new List<BoxAnimData>();
	}

	private void OnDestroy() {
		OpenBoxButton.ButtonPressed -= HandleButtonPressed;
		ShopChestController.BoxPurchased -= HandleBoxPurchased;
	}

	private void Start() {
		OpenBoxButton.ButtonPressed += HandleButtonPressed;
		ShopChestController.BoxPurchased += HandleBoxPurchased;
	}

	/// <summary>
	/// For example, if chests A and B are bought quickly, A opens at once and B waits. Closing A's
	/// panel then opens B, and only closing B runs the callback, which is B's, because each
	/// purchase overwrites it.
	/// </summary>
	private void HandleBoxPurchased(string box, int id, System.Action callback) {
		animList.Add(new BoxAnimData(box, id));
		FinishedCallback = callback;
		if (!isOpeningAnim) {
			StartCoroutine(StartAnimating());
		}
	}

	private void HandleButtonPressed() {
		Close();
	}

	/// <summary>
	/// Waits out any running opening or fade, then opens the head entry and waits for it to finish
	/// before removing it.
	/// </summary>
	private IEnumerator StartAnimating() {
		isOpeningAnim = true;
		while (isAnimating) {
			yield return null;
		}
		var data = animList[0];
		yield return Animate(data.box, data.id);
		animList.RemoveAt(0);
		isOpeningAnim = false;
	}

	/// <summary>
	/// When an animation is already running, the whole call is dropped, and its callback is not
	/// stored either.
	/// </summary>
	public void Animate(string box, int id, System.Action callback) {
		if (!isAnimating) {
			FinishedCallback = callback;
			Animate(box, id);
		}
	}

	public void Animate(string box, int id, bool showBackground, System.Action callback) {
		if (!isAnimating) {
			FinishedCallback = callback;
			Animate(box, id, showBackground);
		}
	}

	/// <summary>
	/// Returns the opening coroutine so that callers can yield on it, or null if an animation is
	/// already running.
	/// </summary>
	public Coroutine Animate(string box, int id) {
		return Animate(box, id, false);
	}

	public Coroutine Animate(string box, int id, bool showBackground) {
		// Background visibility is applied on every call, before the isAnimating check.
		background.gameObject.SetActive(showBackground);
		if (!isAnimating) {
			boxSprite.spriteName = box;
			// Character chests show the unit's name as their sprite; any other chest looks up
			// equipment and may need a different atlas.
			var isChara = box == ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.CHARACTER];
			if (isChara) {
				charSprite.spriteName = ZenvonixData.UnitDictionary[id].Name;
			} else {
				var data = ZenvonixData.EquipmentDictionary[id];
				// The atlas is loaded only when its name differs from the current one, and unused
				// assets are then unloaded so that the replaced atlas can be freed.
				if (itemSprite.atlas.name != data.AtlasName) {
					itemSprite.atlas = Resources.Load<UIAtlas>("Atlas/" + data.AtlasName);
					Resources.UnloadUnusedAssets();
				}
				itemSprite.spriteName = data.Name + ".psd";
			}
			return StartCoroutine(StartOpening(box, id));
		}
		return null;
	}

	/// <summary>
	/// Switches the atlas materials behind all four sprites between the default and the white-flash
	/// shader; the whiteness value only has an effect while the white shader is on.
	/// </summary>
	private void AdjustShader(bool useDefault) {
		var shader = useDefault ? defaultShader : whiteShader;
		boxSprite.atlas.spriteMaterial.shader = shader;
		itemSprite.atlas.spriteMaterial.shader = shader;
		frameSprite.atlas.spriteMaterial.shader = shader;
		charSprite.atlas.spriteMaterial.shader = shader;
	}

	private void Close() {
		if (!isAnimating) {
			StartCoroutine(StartClosing());
		}
	}

	/// <summary>
	/// Fades out first; then it either opens the next queued chest, unless a runner is already
	/// active, or, with the queue empty, runs the stored callback.
	/// </summary>
	private IEnumerator StartClosing() {
		yield return StartCoroutine(Fade());

		if (animList.Count > 0) {
			if (!isOpeningAnim) {
				yield return StartCoroutine(StartAnimating());
			}
		} else {
			if (FinishedCallback != null) {
				FinishedCallback();
			}
		}
	}

	/// <summary>
	/// isAnimating is set here and cleared only at the very end, after the finishing tween, so a
	/// close request during the opening is ignored.
	/// </summary>
	private IEnumerator StartOpening(string box, int id) {
		panel.gameObject.SetActive(true);
		boxTweener.gameObject.SetActive(true);
		itemTweener.gameObject.SetActive(false);
		cupidTweener.gameObject.SetActive(false);
		charTweener.gameObject.SetActive(false);
		unlockSprite.gameObject.SetActive(false);
		AdjustShader(true);
		isAnimating = true;
		StartCoroutine(Glow(lightBox));
		boxTweener.Reset();
		float t = 0;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = t / dur;
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		AdjustShader(false);
		glow.Play();
		AzureSoundManager2D.PlaySFX("SFX_Chest");
		boxTweener.Tween();
		t = 0;
		dur = 0.5f;
		// While the box tween plays, its whiteness rises from 0 to 1 over 0.5 s; at t = 0.25 it is
		// 0.5.
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			boxSprite.material.SetFloat(whiteness, t / dur);
			panel.Refresh();
			yield return null;
		}
		while (boxTweener.IsTweening) {
			yield return null;
		}
		boxTweener.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		// The reveal branch is chosen by comparing the chest sprite name with a fixed name.
		bool isChara = box == "chestchara.psd";
		if (isChara) {
			charTweener.gameObject.SetActive(true);
			charTweener.Reset();
			charTweener.Tween();
			StartCoroutine(Glow(lightChar));
		} else {
			itemTweener.gameObject.SetActive(true);
			itemTweener.Reset();
			itemTweener.Tween();
			StartCoroutine(Glow(lightEq));
		}
		t = 0;
		dur = 1f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			// The revealed sprite and the frame fade out of white over 1 s; at t = 0.25 the
			// whiteness is 0.75.
			var white = 1 - t / dur;
			if (isChara) {
				charSprite.material.SetFloat(whiteness, white);
			} else {
				itemSprite.material.SetFloat(whiteness, white);
			}
			frameSprite.material.SetFloat(whiteness, white);
			panel.Refresh();
			yield return null;
		}

		if (isChara) {
			while (charTweener.IsTweening) {
				yield return null;
			}
		} else {
			while (itemTweener.IsTweening) {
				yield return null;
			}
		}
		AdjustShader(true);
		// Only unit reveals show the looping unlock sprite.
		if (isChara) {
			StartCoroutine(ShowUnlocked());
		}
		cupidTweener.gameObject.SetActive(true);
		cupidTweener.Reset();
		cupidTweener.Tween();
		AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
		while (cupidTweener.IsTweening) {
			yield return null;
		}
		isAnimating = false;
	}

	/// <summary>
	/// Fades the unlock sprite in over 1 s, holds it for 0.5 s and fades it out over 1 s, repeating
	/// while its object is active. The check runs only between full cycles, and the object is
	/// deactivated at the start of the next opening.
	/// </summary>
	private IEnumerator ShowUnlocked() {
		unlockSprite.gameObject.SetActive(true);
		while (unlockSprite.gameObject.activeSelf) {
			float t = 0;
			float dur = 1;
			while (t < dur) {
				t += Time.deltaTime;
				if (t > dur) {
					t = dur;
				}
				unlockSprite.alpha = t / dur;
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
			t = 0;
			while (t < dur) {
				t += Time.deltaTime;
				if (t > dur) {
					t = dur;
				}
				unlockSprite.alpha = 1 - t / dur;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Only one glow runs at a time: each call stores its sprite in glowing, so a newer call, or
	/// Fade clearing the field, ends the older loop at its next check. Each cycle moves t up from 0
	/// to 2 and back down, sampling the curve at t / 2 (t = 1 samples 0.5) and rotating the sprite
	/// at 10 degrees per second.
	/// </summary>
	private IEnumerator Glow(UISprite glow) {
		glowing = glow;
		float t = 0;
		float dur = 2;
		while (glowing == glow) {
			while (t < dur && glowing == glow) {
				t += Time.deltaTime;
				if (t > dur) {
					t = dur;
				}
				var tDur = t / dur;
				glow.alpha = glowCurve.Evaluate(tDur);
				glow.transform.Rotate(0, 0, Time.deltaTime * 10);
				yield return null;
			}
			while (t > 0 && glowing == glow) {
				t -= Time.deltaTime;
				if (t < 0) {
					t = 0;
				}
				var tDur = t / dur;
				glow.alpha = glowCurve.Evaluate(tDur);
				glow.transform.Rotate(0, 0, Time.deltaTime * 10);
				yield return null;
			}
			// A random turn at the end of each cycle keeps the pattern from repeating the same
			// orientation.
			glow.transform.Rotate(0, 0, UnityEngine.Random.Range(0f, 360f));
		}
	}

	/// <summary>
	/// Sets isAnimating while the panel fades out over 0.3 s, so a second close or an opening
	/// cannot start in the middle; it then stops the glows, waits one more frame, clears the flag
	/// and hides the panel.
	/// </summary>
	private IEnumerator Fade() {
		isAnimating = true;
		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		float t = 0;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = 1 - t / dur;
			yield return null;
		}
		glowing = null;
		yield return null;
		isAnimating = false;
		panel.gameObject.SetActive(false);
	}
}
