/*
 * Runs the hero selection screen. It tracks the chosen hero, previews its name, range type and
 * sprite, and tints each portrait by whether it is selected, unlocked or locked. Hero, detail and
 * page button events are subscribed in Start and removed in OnDestroy. Show and Hide animate the
 * panel, and while either runs, isAnimating makes hero and detail presses and further Show or Hide
 * calls do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SelectHeroController : MainMenuGUIController {
	public GameObject root;
	public AzureTweener tweener;
	
	public UILabel heroName;
	public UILabel rangeLabel;
	public UISprite heroSprite;
	UI2DSprite selectedSprite;
	public SelectHeroButton[] heroes;
	UI2DSprite[] heroesSprite;
	public UIPanel panel;
	
	/// <summary>
	/// The unit ID of the selected hero, read by UpdatePreview; it starts as the first button's
	/// unit.
	/// </summary>
	int selectedHero;
	bool isAnimating = false;
	
	public Material sepiaMaterial;
	public Material grayMaterial;
	public Material normalMaterial;
	
	/// <summary>
	/// Turned off once the screen has finished showing and back on as soon as hiding starts.
	/// </summary>
	public GameObject[] disabled;
	
	public GameObject[] pages;
	/// <summary>
	/// One-based, matching the page numbers the page buttons send.
	/// </summary>
	int lastPage = 1;
	public static event Action<int> PageChanged;
	
	void OnDestroy(){
	    SelectHeroButton.ButtonPressed -= HandleButtonPressed;
	    SelectHeroDetailButton.ButtonPressed -= HandleDetailButtonPressed;
	    SelectHeroPageButton.ButtonPressed -= HandlePageButton;
	}
	
	void Start() {
		SelectHeroButton.ButtonPressed += HandleButtonPressed;
		SelectHeroDetailButton.ButtonPressed += HandleDetailButtonPressed;
		SelectHeroPageButton.ButtonPressed += HandlePageButton;
		
		// initialize selecthero sprites
		heroesSprite = new UI2DSprite[heroes.Length];
		for (int i = 0; i < heroes.Length; i++) {
			heroesSprite[i] = heroes[i].GetComponent<UI2DSprite>();
		}
		
		selectedHero = heroes[0].unitID;
		selectedSprite = heroesSprite[0];
		UpdatePreview(heroesSprite[0]);
	}
	
	/// <summary>
	/// Activates only pages[page - 1], so a page outside the range leaves every page off.
	/// PageChanged always fires, but the sound plays only when the page differs from lastPage.
	/// </summary>
	void HandlePageButton(int page) {
		for (int i = 0; i < pages.Length; i++) {
			pages[i].SetActive(i == (page - 1));
		}
		
		if (PageChanged != null) {
			PageChanged(page);
		}
		
		// play sfx only when diff
		if (page != lastPage) {
			lastPage = page;
			AzureSoundManager2D.PlaySFX("REV3 pop up");
		}
	}
	
	// switch page
	void HandleDetailButtonPressed(SelectHeroDetailButton.ACTION action) {
		if (isAnimating) {
			return;
		}
		
		switch (action) {
		case SelectHeroDetailButton.ACTION.HIDE:
			// show default
			UpdatePreview(selectedSprite);
			break;
		}
	}
	
	// Select UI2DSprite of the same gameObject
	void HandleButtonPressed(SelectHeroButton.ACTION action, int param, UI2DSprite sprite) {
		if (isAnimating) {
			return;
		}
		
		switch (action) {
		case SelectHeroButton.ACTION.SELECT:
		    // param is the hero's unit ID and sprite its portrait. Both are kept so a later HIDE
		    // or Show can return the preview to them.
		    selectedHero = param;
			selectedSprite = sprite;
			UpdatePreview(sprite);
			AzureSoundManager2D.PlaySFX("SFX_HeroClick");
			break;
		}
	}
	
	public override Coroutine Show() {
		if (!isAnimating) {
			// show info for selected hero
			UpdatePreview(selectedSprite);
			return StartCoroutine(StartShowing());
		}
		
		return null;
	}
	
	IEnumerator StartShowing() {
		isAnimating = true;
		panel.gameObject.SetActive(true);
		
		// reset page
		lastPage = 1;
		// With lastPage just reset to 1, this shows the first page and fires PageChanged without
		// playing the page sound.
		HandlePageButton(1);
		
		tweener.Reset();
		tweener.Tween();
		
		float t = 0, dur = 0.2f;
	
	    while(t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            
            panel.alpha = t / dur;
			yield return null;
		}
		
		while(tweener.IsTweening){
            yield return null;
        }
		
		EnableDisabled(false);
		
		isAnimating = false;
	}
	
	public override Coroutine Hide() {
		if (!isAnimating) {
			return StartCoroutine(StartHiding());
		}
		
		return null;
	}
	
	IEnumerator StartHiding() {
		isAnimating = true;
		
		EnableDisabled(true);
		tweener.TweenBack();
		
		float t = 0, dur = 0.4f;
	
	    while(t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            
            panel.alpha = 1f - t / dur;
			yield return null;
		}
		
		while(tweener.IsTweening){
            yield return null;
        }
		
		isAnimating = false;
		panel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The parameter hides the field of the same name. The portrait passed in is the one drawn with
	/// the normal material, while the name, range and sprite always come from selectedHero.
	/// </summary>
	void UpdatePreview(UI2DSprite selectedSprite) {
		string heroName = ZenvonixData.UnitDictionary[selectedHero].Name;
		
		this.heroName.text = HolyEmpireHelper.Capitalize(heroName);
		rangeLabel.text = ZenvonixData.UnitDictionary[selectedHero].Type == UnitData.TYPE.SHORT ? "SHORT-RANGED" : "LONG-RANGED";
		heroSprite.spriteName = heroName;
		
		// hide other heroes
		for (int i = 0; i < heroesSprite.Length; i++) {
			bool selected = selectedSprite == heroesSprite[i];
			bool available = Data.IsHeroUnlocked(this.heroes[i].unitID);
			
			// The selected portrait gets the normal material, other unlocked ones sepia and locked
			// ones gray. Locked heroes also lose their collider and show the lock icon.
			heroesSprite[i].material = selected ? normalMaterial : available ? sepiaMaterial : grayMaterial;
			     
			// if locked, disable collider
			this.heroes[i].collider.enabled = available;
			this.heroes[i].lockIcon.gameObject.SetActive(!available);
			
			// show equip icon if has equipment
			if (available) {
			    // The equip icon shows only for unlocked heroes whose LoadHeroEquipment value is
			    // above zero.
			    bool equipped = Data.LoadHeroEquipment(this.heroes[i].unitID) > 0;
			    this.heroes[i].equipIcon.gameObject.SetActive(equipped);
			} else {
			    this.heroes[i].equipIcon.gameObject.SetActive(false);
			}
		}
	}
	
	void EnableDisabled(bool enable) {
		for (int i = 0; i < disabled.Length; i++) {
			disabled[i].SetActive(enable);
		}
	}
}
