/*
 * Keeps two hero slots for a skirmish. Clicks on hero tiles fill or clear the slots, and each
 * change is broadcast through SelectedChanged so tiles can tint themselves. UpdateSprite shows a
 * preview animation and a glow circle for each filled slot and keeps disabler active until both
 * slots are filled. Show and Hide fade the panel and its tk2d sprites together, and showing also
 * clears both slots and fires Reseted after its first frame. SaveSelectedHero writes the two
 * chosen units to campaign slots 0 and 1.
 */
using UnityEngine;
using System.Collections;

public class SelectHeroSkirmishController : MonoBehaviour {
	public UIPanel panel;
	public UIScrollView scroll;
	public UIGrid grid;
	public tk2dSpriteAnimator[] sprites;
	public UISprite[] circles;
	public Tk2dNGUIDrawOrder[] helpers;
	public GameObject disabler;
	private bool isAnimating;

	private bool isShowing;
	private float t;

	private SelectHeroItemButton selected1;
	private SelectHeroItemButton selected2;

	void Start() {
		SelectHeroItemButton.ButtonPressed += HandleButtonPressed;
		SelectHeroSkirmishUnassignButton.ButtonPressed += HandleUnassignButtonPressed;
	}

	void OnDestroy() {
		SelectHeroItemButton.ButtonPressed -= HandleButtonPressed;
		SelectHeroSkirmishUnassignButton.ButtonPressed -= HandleUnassignButtonPressed;
	}

	/// <summary>
	/// Index 0 clears the first slot and 1 the second; any other value clears nothing but still
	/// broadcasts and plays the sound.
	/// </summary>
	private void HandleUnassignButtonPressed (int index) {
		if (index == 0) {
			selected1 = null;
		} else if (index == 1) {
			selected2 = null;
		}
		
		ThrowSelectedChangedEvent();
		UpdateSprite();

		AzureSoundManager2D.PlaySFX("SFX_Unassign");
	}

	/// <summary>
	/// A hero already in a slot is cleared from it. Otherwise the hero fills the first slot if it
	/// is empty, else the second, replacing whatever was there. Example: clicking A then B gives
	/// (A, B); clicking C gives (A, C); clicking A gives (empty, C), and the next click fills slot
	/// one.
	/// </summary>
	private void HandleButtonPressed(SelectHeroItemButton selected) {

		if (selected1 == selected) {
			selected1 = null;
		} else if (selected2 == selected) {
			selected2 = null;
		} else if (selected1 == null) {
			selected1 = selected;
		} else {
			selected2 = selected;
		}

		ThrowSelectedChangedEvent();
		UpdateSprite();
		
		AzureSoundManager2D.PlaySFX("SFX_Assign");
	}

	public static event System.Action<SelectHeroItemButton, SelectHeroItemButton> SelectedChanged;
	public static event System.Action Reseted;

	private void ThrowSelectedChangedEvent() {
		if (SelectedChanged != null) {
			SelectedChanged(selected1, selected2);
		}
	}

	/// <summary>
	/// An empty slot hides its preview by scaling it to zero. A filled slot keeps its current
	/// scale, and AnimateSprite, handed to LoadAnimation, sets it to one and plays idle.
	/// </summary>
	private void UpdateSprite() {
		bool selected = (selected1 != null);
		sprites[0].Sprite.scale = selected ? sprites[0].Sprite.scale : Vector3.zero;
		circles[0].spriteName = selected ? "unit select glow.psd" : "unit select.psd";
		if (selected) {
			string dir = ZenvonixData.UnitDictionary[selected1.unitID].Name;
			ZenvonixData.LoadAnimation(dir, sprites[0], AnimateSprite(0));
		}

		selected = (selected2 != null);
		sprites[1].Sprite.scale = selected ? sprites[1].Sprite.scale : Vector3.zero;
		circles[1].spriteName = selected ? "unit select glow.psd" : "unit select.psd";
		if (selected) {
			string dir = ZenvonixData.UnitDictionary[selected2.unitID].Name;
			ZenvonixData.LoadAnimation(dir, sprites[1], AnimateSprite(1));
		}

		selected = (selected1 != null) && (selected2 != null);
		disabler.SetActive(!selected);
	}

	private IEnumerator AnimateSprite(int i) {
		sprites[i].Sprite.scale = Vector3.one;
		helpers[i].UpdateDrawOrder(false);
		sprites[i].Play("idle");
		yield return null;
	}

	/// <summary>
	/// Clears both slots and their tile tints, hides the previews and fires Reseted so tiles
	/// re-check unlocking. It then repositions the grid and scroll view, since tiles may have been
	/// switched on or off.
	/// </summary>
	private void Reset() {
		if (selected1 != null) {
			selected1.Unselect();
		}

		if (selected2 != null) {
			selected2.Unselect();
		}

		selected1 = null;
		selected2 = null;
		disabler.SetActive(true);
		
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].Sprite.scale = Vector3.zero;
			circles[i].spriteName = "unit select.psd";
		}
		
		if (Reseted != null) {
			Reseted();
		}
		
		grid.Reposition();
		scroll.ResetPosition();
	}

	/// <summary>
	/// Expects both slots to be filled.
	/// </summary>
	public void SaveSelectedHero() {
		Data.SaveCampaignHero(0, selected1.unitID);
		Data.SaveCampaignHero(1, selected2.unitID);
	}

	/// <summary>
	/// Unlike the detail panel, Show has no guard on the current state, so calling it while already
	/// shown still runs Interpolate and clears the selection again.
	/// </summary>
	public void Show() {
		isShowing = true;

		if (!isAnimating) {
			StartCoroutine(Interpolate());
		}
	}

	public void Hide() {
		isShowing = false;

		if (!isAnimating) {
			StartCoroutine(Interpolate());
		}
	}

	/// <summary>
	/// t persists between calls, so a fade resumes from the current alpha; for example, t 0.15 of
	/// 0.3 gives alpha 0.5 on both the panel and the sprites. When showing, one frame is drawn
	/// first, so Reset and panel.Refresh run with the panel already active.
	/// </summary>
	private IEnumerator Interpolate() {
		isAnimating = true;
		float dur = 0.3f;
		panel.gameObject.SetActive(true);

		if (isShowing) {
			panel.alpha = t / dur;
			SetSpriteAlpha(panel.alpha);
			yield return null;
			Reset();
			panel.Refresh();
		}

		while (isShowing ? t < dur : t > 0f) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			if (isShowing ? t > dur : t < 0f) t = isShowing ? dur : 0f;
			panel.alpha = t / dur;
			SetSpriteAlpha(panel.alpha);	
			yield return null;
		}

		panel.gameObject.SetActive(isShowing);		
		isAnimating = false;
	}

	/// <summary>
	/// The tk2d sprites are not NGUI widgets, so the panel's alpha does not reach them; each
	/// preview colour's alpha is set to match.
	/// </summary>
	private void SetSpriteAlpha(float alpha) {
		for (int i = 0; i < sprites.Length; i++) {
			Color color = sprites[i].Sprite.color;
			color.a = alpha;
			sprites[i].Sprite.color = color;
		}
	}
}
