/*
 * Hero variant of the unit row. Its UpdateInfo reads the ruler's Hero1 or Hero2, chosen by
 * heroIndex, and shows the hero's dead, assigned or standby state, its remaining life and its
 * revive price in gold. The revive button is shown only while the hero is dead. Revive plays a
 * one-second recolor from grey to white together with a particle effect and staggered life boxes;
 * isReviving blocks re-entry. OnDisable clears that flag, stops the effect and collapses the life
 * boxes back to one.
 */
using System.Collections;
using UnityEngine;

public class UnitItemHero : UnitItem {
	public enum HERO_INDEX {
		HERO1 = 0,
		HERO2 = 1
	}

	public HERO_INDEX heroIndex;
	public ParticleSystem effect;
	public UISprite[] lifeBoxes;
	public AzureTweener[] lifeTweeners;
	public UILabel[] lifeLabels;

	bool isReviving;
    static readonly Color deadColor = new Color(0.33f, 0.33f, 0.33f, 1.0f);

	public override void UpdateInfo() {
		Ruler ruler = World.GetRuler(0);
		unitLevel.text = "LEVEL " + ruler.GetCurrentUnitLevel(unitID);
		HeroPair hero = heroIndex == HERO_INDEX.HERO1 ? ruler.Hero1 : ruler.Hero2;
		// Stars come from the hero's own heroID, not from unitID.
		AdjustStar(ZenvonixData.UnitDictionary[hero.heroID].DeployCost);
		if (hero.IsDead()) {
            unassignedUnit.text = "DEAD";
		} else {
			// A free count of zero means the hero is out on assignment.
			bool isAssigned = ruler.GetFreeUnitCount(unitID) == 0;
        	unassignedUnit.text = isAssigned ? "ASSIGNED" : "STANDBY";
            unassignedUnit.color = isAssigned ? new Color(1, 0.88f, 0.675f) : Color.white;
		}
		cost.text = hero.ReviveCost.gold.ToString();
        unitSprite.color = hero.IsDead() ? deadColor : Color.white;
		lifeBoxes[0].color = hero.IsDead() ? Color.black : Color.white;
		totalUnit.text = hero.life.ToString();
		// With zero life the number is made transparent rather than showing 0.
		totalUnit.color = hero.life > 0 ? Color.black : ZenvonixConstants.COLOR_TRANSPARENT;
		NormalizeLifeBoxes();
		buyButton.gameObject.SetActive(hero.IsDead());
	}

	public void Revive() {
		if (!isReviving) StartCoroutine(StartReviving());
	}

	/// <summary>
	/// Leaves only the first life box active and snaps its tweener to its end state.
	/// </summary>
	void NormalizeLifeBoxes() {
		for (int i = 0; i < lifeBoxes.Length; i++) {
			lifeBoxes[i].gameObject.SetActive(i == 0);
		}
		lifeTweeners[0].Finish();
	}

	void OnDisable() {
		isReviving = false;
		effect.Stop();
		NormalizeLifeBoxes();
	}

	IEnumerator StartReviving() {
		isReviving = true;
		UpdateInfo();
		// Every box and label is activated and made transparent here, so ShowLifeBoxes can reveal
		// them one at a time.
		for (int i = 0; i < lifeBoxes.Length; i++) {
			lifeBoxes[i].gameObject.SetActive(true);
			lifeLabels[i].color = ZenvonixConstants.COLOR_TRANSPARENT;
			lifeLabels[i].text = lifeLabels[i].text;
		}
		effect.Play();
		StartCoroutine(ShowLifeBoxes(0.03f));
		float t = 0.0f;
		float dur = 1.0f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
            unitSprite.color = Color.Lerp(deadColor, Color.white, t / dur);
            Color cl = Color.Lerp(Color.black, Color.white, t / dur);
            for (int i = 0; i < lifeBoxes.Length; i++) lifeBoxes[i].color = cl;
			yield return null;
		}
		// Boxes are collapsed only after both the recolor and the particle effect have finished.
		while (effect.isPlaying) {
			yield return null;
		}
		isReviving = false;
		NormalizeLifeBoxes();
	}

	/// <summary>
	/// All tweeners are reset before any starts, then each starts delay seconds after the previous
	/// one with its label turned black. lifeLabels must be at least as long as lifeTweeners.
	/// </summary>
	IEnumerator ShowLifeBoxes(float delay) {
		for (int i = 0; i < lifeTweeners.Length; i++) {
			lifeTweeners[i].Reset();
		}
		for (int i = 0; i < lifeTweeners.Length; i++) {
			lifeTweeners[i].Tween();
			lifeLabels[i].color = Color.black;
			yield return new WaitForSeconds(delay);
		}
	}
}
