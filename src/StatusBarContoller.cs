/*
 * Shows a status panel for the character chosen by the input controller: portrait, name, damage,
 * range, and icons for active buffs and ailments. Start maps every sprite name to the atlas
 * holding it, so ChangeImage can switch atlas by portrait name, and then subscribes to character
 * and state events. Show plays the tween forward. Hide plays it back and leaves deactivation to
 * AutoHide, which waits for the tween to stop and then sets the panel to match shouldShow. As a
 * result, a Show during the reverse tween keeps the panel visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusBarContoller : MonoBehaviour
{
	public AzureTweener tweener;

	public UISprite charImage;

	public UILabel charName;

	public UILabel damage;

	public UILabel rangeLabel;

	public UISprite rangeFrame;

	public Color allyColor;

	public Color enemyColor;

	public UISprite[] buffs;

	public UILabel[] buffsDuration;

	public UIPanel panel;

	public UIAtlas[] atlases;

	private bool shouldShow;

	private bool isAutoHiding;

	private Dictionary<string, int> atlasIndexes = new Dictionary<string, int> (32);

	private void Start ()
	{
		this.UpdateAtlasIndexes ();
		InGameInputController.Instance.CharacterChanged += new Action<InGameCharacter> (this.ShowStatusBar);
		InGameInputController.Instance.StateChanged += new Action<InGameInputController.STATE> (this.StateHandler);
		// The panel is activated only so the tweener can be reset, then hidden until first shown.
		this.panel.gameObject.SetActive (true);
		this.tweener.Reset ();
		this.panel.gameObject.SetActive (false);
	}

	private void OnDestroy ()
	{
		InGameInputController.Instance.CharacterChanged -= new Action<InGameCharacter> (this.ShowStatusBar);
		InGameInputController.Instance.StateChanged -= new Action<InGameInputController.STATE> (this.StateHandler);
	}

	private void ShowStatusBar (InGameCharacter character)
	{
		// All icon slots are cleared first, so slots not refilled below stay invisible.
		for (int i = 0; i < this.buffs.Length; i++) {
			this.buffs [i].alpha = 0f;
		}
		if (character != null) {
			this.charName.text = HolyEmpireHelper.Capitalize (character.PortraitName);
			this.damage.text = character.TotalDamage.ToString ();
			this.rangeFrame.color = ((!character.isEnemy) ? this.allyColor : this.enemyColor);
			this.rangeLabel.text = ((!character.IsMelee) ? "LONG-RANGED" : "SHORT-RANGED");
			this.ChangeImage (character);
			int num = 0;
			Buff[] array = character.GetBuffs ();
			if (array != null) {
				for (int j = 0; j < array.Length; j++) {
					// Slots fill in order: non-permanent active buffs, then poison, silence and
					// stun, each only while a slot remains. Effects beyond the slot count are not
					// shown.
					if (num >= this.buffs.Length) {
						break;
					}
					if (array [j] != null && array [j].IsActive ()) {
						if (!array [j].isPermanent) {
							this.buffs [num].alpha = 1f;
							this.buffs [num].spriteName = array [j].buffName;
							this.buffsDuration [num].text = array [j].duration.ToString ();
							num++;
						}
					}
				}
			}
			if (character.IsPoisoned && num < this.buffs.Length) {
				this.buffs [num].alpha = 1f;
				this.buffs [num].spriteName = "Poison";
				this.buffsDuration [num].text = character.PoisonDuration.ToString ();
				num++;
			}
			if (character.IsSilenced && num < this.buffs.Length) {
				this.buffs [num].alpha = 1f;
				this.buffs [num].spriteName = "Silence";
				this.buffsDuration [num].text = character.SilenceDuration.ToString ();
				num++;
			}
			if (character.IsStunned && num < this.buffs.Length) {
				this.buffs [num].alpha = 1f;
				this.buffs [num].spriteName = "Stun";
				this.buffsDuration [num].text = character.StunDuration.ToString ();
				num++;
			}
			this.Show ();
		} else {
			// A null character hides the panel.
			this.Hide ();
		}
	}

	private void UpdateAtlasIndexes ()
	{
		this.atlasIndexes.Clear ();
		for (int i = 0; i < this.atlases.Length; i++) {
			BetterList<string> listOfSprites = this.atlases [i].GetListOfSprites ();
			for (int j = 0; j < listOfSprites.size; j++) {
				// Dictionary.Add throws on a key already present, so a sprite name found in two
				// atlases stops the indexing.
				this.atlasIndexes.Add (listOfSprites [j], i);
			}
		}
	}

	private void ChangeImage (InGameCharacter character)
	{
		string portraitName = character.PortraitName;
		// Nothing changes if the portrait is already shown. A name not found in any listed atlas
		// keeps the current atlas.
		if (portraitName == this.charImage.spriteName) {
			return;
		}
		if (this.atlasIndexes.ContainsKey (portraitName)) {
			this.charImage.atlas = this.atlases [this.atlasIndexes [portraitName]];
		}
		this.charImage.spriteName = portraitName;
	}

	private void StateHandler (InGameInputController.STATE state)
	{
		// Other states leave the panel as it is.
		switch (state) {
		case InGameInputController.STATE.ACTION:
			this.Show ();
			break;
		case InGameInputController.STATE.TARGETING_SKILL:
		case InGameInputController.STATE.TARGETING_ITEM:
		case InGameInputController.STATE.BATTLE:
		case InGameInputController.STATE.RESULT:
			this.Hide ();
			break;
		}
	}

	private IEnumerator AutoHide ()
	{
		this.isAutoHiding = true;
		while (this.tweener.IsTweening) {
			yield return null;
		}
		this.isAutoHiding = false;
		this.panel.gameObject.SetActive (this.shouldShow);
		yield break;
	}

	private void Show ()
	{
		this.panel.gameObject.SetActive (true);
		this.tweener.Tween ();
		this.shouldShow = true;
	}

	private void Hide ()
	{
		// The panel stays active during the reverse tween, and isAutoHiding keeps only one
		// AutoHide running.
		this.panel.gameObject.SetActive (true);
		this.tweener.TweenBack ();
		if (!this.isAutoHiding) {
			base.StartCoroutine (this.AutoHide ());
		}
		this.shouldShow = false;
	}
}
