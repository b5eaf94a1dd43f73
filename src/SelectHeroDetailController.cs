/*
 * Drives the hero detail panel. It fades the panel in and out and fills a status block with a
 * hero's stats, which are base values plus the rank bonus plus any equipped item. It also switches
 * between a skills tab and an equipment tab. Button actions arrive through the static
 * SelectHeroDetailButton event and are routed to the show, hide, tab, equip and unequip handlers.
 * The hero and the candidate item are recorded beforehand from the hero-button and equipment-item
 * events. Opening or closing the separate equipment menu sets isTransitioning, and hide, equip,
 * unequip and the menu toggles then ignore input until that menu stops animating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectHeroDetailController : MonoBehaviour {

	public UIPanel panel;

	/// <summary>
	/// True while the Animate coroutine runs; Show and Hide check it so that a second fade is not
	/// started on top of the first.
	/// </summary>
	private bool isAnimating;
	/// <summary>
	/// Target state of the fade; Animate reads it every frame and ramps t toward dur when true or
	/// toward 0 when false.
	/// </summary>
	private bool isShowing;
	/// <summary>
	/// Set while the equipment menu is opening or closing; Hide, Equip, Unequip, ShowEquip and
	/// HideEquip return early while it is set.
	/// </summary>
	private bool isTransitioning;

	public bool IsAnimating {
		get { return isAnimating; }
	}

	private float dur = 0.3f;
	/// <summary>
	/// Fade progress in seconds, kept between 0 and dur and kept across fades, so a reversed fade
	/// resumes from the current alpha.
	/// </summary>
	private float t;

	private const float ConfirmWindowTransitionDuration = 0.2f;

	public AnimationCurve fadeCurve;

	public UI2DSprite charImage;
	/// <summary>
	/// Name of the hero whose illustration is currently on charImage, so the sprite is reloaded
	/// only when the hero changes.
	/// </summary>
	private string lastImage;
	public UILabel unitName;
	public UILabel hpValue;
	public UILabel apValue;
	public UILabel damageValue;
	public UILabel accValue;
	public UILabel evaValue;
	public UILabel crValue;
	public UILabel cdValue;
	public UILabel apRegenValue;

	public UILabel profileLabel;


	public UIButton skill1Button;
	public UISprite skill1Sprite;
	public UILabel skill1Label;
	public UIButton equipmentButton;
	public UISprite equipmentSprite;

	public UISprite equipmentFrame;
	public UILabel equipmentLabel;

	public float yOffset = 230f;
	public float yStart = 220f;

	public Color highlightColor;
	public Color normalColor;

	public GameObject skillRoot;
	public UILabel skillName1;
	public UILabel skillDescription1;
	public UISprite skillIcon1;
	public UILabel skillName2;
	public UILabel skillDescription2;
	public UISprite skillIcon2;

	public GameObject equipmentRoot;
	public UILabel equipmentName;
	public UILabel equipmentDescription;
	public UISprite equipmentIcon;
	public UILabel equipButtonLabel;
	public Transform[] itemStats;
	public Azure2DLayouter layouter;
	public UILabel[] equipDescs;

	private MainEquipmentMenuController equipmentMenu;
	private PlayerController player;

	private const string normalFrame = "goldframe.psd";
	private const string starFrame = "goldframe2.psd";

	private int unitID = 9;
	/// <summary>
	/// Last item reported by MainEquipmentItem.EquipmentSelected; Equip consumes it, so an item has
	/// to be picked before the EQUIP action arrives.
	/// </summary>
	private MainEquipmentItem selectedEquipment;

	/// <summary>
	/// Static events are subscribed here and removed in OnDestroy, because a static event would
	/// otherwise keep calling into a destroyed controller. The menu and player are looked up once
	/// here and used later by the equip flow.
	/// </summary>
	void Start() {
		SelectHeroDetailButton.ButtonPressed += HandleButtonPressed;
		MainEquipmentItem.EquipmentSelected += HandleEquipmentSelected;
		SelectHeroButton.ButtonPressed += HandleHeroButtonPressed;
		equipmentMenu = FindObjectOfType<MainEquipmentMenuController>();
		player = FindObjectOfType<PlayerController>();
	}

	void OnDestroy() {
		SelectHeroDetailButton.ButtonPressed -= HandleButtonPressed;
		MainEquipmentItem.EquipmentSelected -= HandleEquipmentSelected;
		SelectHeroButton.ButtonPressed -= HandleHeroButtonPressed;
	}

	/// <summary>
	/// Only records the hero; nothing is redrawn until Show or ShowStatus runs.
	/// </summary>
	private void HandleHeroButtonPressed(SelectHeroButton.ACTION action, int unitID, UI2DSprite sprite) {
		this.unitID = unitID;
	}

	private void HandleEquipmentSelected(MainEquipmentItem eq) {
		this.selectedEquipment = eq;
	}

	/// <summary>
	/// SHOW passes true to Show, so the panel opens on the equipment tab.
	/// </summary>
	private void HandleButtonPressed (SelectHeroDetailButton.ACTION action) {
		switch (action) {
		case SelectHeroDetailButton.ACTION.SHOW_EQUIPMENT:
			ShowTab(1);
			break;
		case SelectHeroDetailButton.ACTION.SHOW_SKILLS: 
			ShowTab(0);
			break;
		case SelectHeroDetailButton.ACTION.HIDE:
			Hide();
			break;
		case SelectHeroDetailButton.ACTION.SHOW: 
			Show(true);
			break;
		case SelectHeroDetailButton.ACTION.EQUIP_UNEQUIP: 
			EquipUnequip();
			break;
		case SelectHeroDetailButton.ACTION.EQUIP:
			Equip();
			break;
		case SelectHeroDetailButton.ACTION.HIDE_EQUIP: 
			HideEquip();
			break;
		}
	}

	public void ShowStatus(int unitID) {
		this.unitID = unitID;
		UpdateStatusWindow();
	}

	/// <summary>
	/// Stats are read at index 0 of each per-level array. Crit damage example: CritDMG 0.5 gives
	/// 100 × 1.5 = 150, shown as "150%"; an item's CD is then added in the same percentage points,
	/// so CD 20 gives "170%". The rank bonus applies to HP, damage, accuracy and evasion only.
	/// </summary>
	private void UpdateStatusWindow() {
		int heroLevel = 0;

		RankBonus rb = PlayerController.GetCurrentRankBonus();

		UnitData ud = ZenvonixData.UnitDictionary[unitID];

		int hp = ud.HP[heroLevel] + rb.HP;
		int ap = ud.AP[heroLevel];
		float dmg = ud.DMG[heroLevel] + rb.DMG;
		float acc = ud.Acc[heroLevel] + rb.ACC;
		float eva = ud.Eva[heroLevel] + rb.EVA;
		float cr = ud.CritRate[heroLevel];
		float cd = 100f * (1f + ud.CritDMG[heroLevel]);
		int regenAP = ud.APRegen;

		// Each label starts with an NGUI colour tag and the number is appended after it below; the
		// default tag stays unless an equipped item changes that stat.
		hpValue.text = "[FFFFFF]";
		apValue.text = "[FFFFFF]";
		damageValue.text = "[FFFFFF]";
		accValue.text = "[FFFFFF]";
		evaValue.text = "[FFFFFF]";
		crValue.text = "[FFFFFF]";
		cdValue.text = "[FFFFFF]";
		apRegenValue.text = "[FFFFFF]";

		// Only heroes read saved equipment, and an id of 0 or less means nothing is equipped. For
		// each stat the item's value is added, and the tag is swapped to one colour for a positive
		// bonus and another for a negative one; a zero bonus keeps the default tag.
		if (ud.IsHero()) {
			int eqID = Data.LoadHeroEquipment(unitID);
			if (eqID > 0) {
				EquipmentData ed = ZenvonixData.EquipmentDictionary[eqID];

				hp += ed.HP;
				if (ed.HP > 0) {
					hpValue.text = "[00FB10]";
				} else if (ed.HP < 0) {
					hpValue.text = "[FB1000]";
				}

				ap += ed.AP;
				if (ed.AP > 0) {
					apValue.text = "[00FB10]";
				} else if (ed.AP < 0) {
					apValue.text = "[FB1000]";
				}

				dmg += ed.Damage;
				if (ed.Damage > 0) {
					damageValue.text = "[00FB10]";
				} else if (ed.Damage < 0) {
					damageValue.text = "[FB1000]";
				}

				acc += ed.Accuracy;
				if (ed.Accuracy > 0) {
					accValue.text = "[00FB10]";
				} else if (ed.Accuracy < 0) {
					accValue.text = "[FB1000]";
				}

				eva += ed.Evasion;
				if (ed.Evasion > 0) {
					evaValue.text = "[00FB10]";
				} else if (ed.Evasion < 0) {
					evaValue.text = "[FB1000]";
				}
				
				cr += ed.CR;
				if (ed.CR > 0) {
					crValue.text = "[00FB10]";
				} else if (ed.CR < 0) {
					crValue.text = "[FB1000]";
				}
				
				cd += ed.CD;
				if (ed.CD > 0) {
					cdValue.text = "[00FB10]";
				} else if (ed.CD < 0) {
					cdValue.text = "[FB1000]";
				}

				regenAP += ed.RegenAP;
				if (ed.RegenAP > 0) {
					apRegenValue.text = "[00FB10]";
				} else if (ed.RegenAP < 0) {
					apRegenValue.text = "[FB1000]";
				}
			}
		}

		unitName.text = HolyEmpireHelper.Capitalize(ud.Name);
		hpValue.text += hp.ToString();
		apValue.text += ap.ToString();
		damageValue.text += dmg.ToString();
		accValue.text += acc.ToString();
		evaValue.text += eva.ToString();
		crValue.text += cr.ToString();
		cdValue.text += cd.ToString() + "%";
		apRegenValue.text += regenAP.ToString();
		profileLabel.text = ZenvonixConstants.HERO_PROFILE[unitID];

		// Comparing by name skips reloading the same illustration when the panel is reopened for
		// the same hero.
		if (lastImage != ud.Name) {
			charImage.sprite2D = ZenvonixData.Get2DIllustration(ud.Name);
			lastImage = ud.Name;
		}
	}

	/// <summary>
	/// Tab 0 is skills and 1 is equipment. The active tab's sprite moves to yOffset and is
	/// highlighted, while the other returns to yStart in the normal colour; any other value changes
	/// nothing.
	/// </summary>
	public void ShowTab(int tab) {
		Vector3 newPos = Vector3.zero;
		switch (tab) {
		case 0:
			// set positions
			newPos = skill1Sprite.transform.localPosition;
			newPos.y = yOffset;
			skill1Sprite.transform.localPosition = newPos;
			skill1Label.color = highlightColor;
			
			newPos = equipmentSprite.transform.localPosition;
			newPos.y = yStart;
			equipmentSprite.transform.localPosition = newPos;
			equipmentLabel.color = normalColor;

			UpdateSkillWindow();
			break;
		case 1:
			// set positions
			newPos = skill1Sprite.transform.localPosition;
			newPos.y = yStart;
			skill1Sprite.transform.localPosition = newPos;
			skill1Label.color = normalColor;
			
			newPos = equipmentSprite.transform.localPosition;
			newPos.y = yOffset;
			equipmentSprite.transform.localPosition = newPos;
			equipmentLabel.color = highlightColor;
			UpdateEquipmentWindow();
			break;
		}
	}

	/// <summary>
	/// Toggles the roots so only the equipment view is visible, then draws the saved item. With no
	/// item (id 0 or below) it hides every stat row and shows the empty texts with the EQUIP label.
	/// Otherwise it shows the icon, the UNEQUIP label and the stat rows.
	/// </summary>
	private void UpdateEquipmentWindow() {
		skillRoot.SetActive(false);
		equipmentRoot.SetActive(true);
		int eqID = Data.LoadHeroEquipment(unitID);
		if (eqID <= 0) {
			HideEqDesc();
			equipmentFrame.spriteName = normalFrame;
			equipmentIcon.gameObject.SetActive(false);
			equipmentDescription.text = "No bonus effect";
			equipmentName.text = "NOTHING";
			equipButtonLabel.text = "EQUIP";
			return;
		}
		
		EquipmentData ed = ZenvonixData.EquipmentDictionary[eqID];
		equipmentIcon.gameObject.SetActive(true);
		// The atlas is loaded from Resources only when the item lives in a different atlas from
		// the one already assigned.
		if (equipmentIcon.atlas.name != ed.AtlasName) {
			equipmentIcon.atlas = Resources.Load<UIAtlas>("Atlas/" + ed.AtlasName);
		}
		equipButtonLabel.text = "UNEQUIP";
		// Rarity 7 gets the star frame; every other rarity gets the normal frame.
		equipmentFrame.spriteName = (ed.Rarity != 7) ? normalFrame : starFrame;
		equipmentIcon.spriteName = ed.Name + ".psd";
		equipmentDescription.text = string.Empty;
		UpdateDesc(ed, true);

		equipmentName.text = HolyEmpireHelper.Capitalize(ed.Name);
	}

	private void HideEqDesc() {
		for (int i = 0; i < itemStats.Length; i++) {
			itemStats[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills equipDescs in a fixed order: damage, HP, AP, AP regen, evasion, accuracy, the three
	/// immunities, crit rate, crit damage. j counts the rows used, so only non-zero or true stats
	/// take a row, and at most six rows are written. Example: Damage 5 and HP -20 give "DAMAGE  +5"
	/// and "MAX HP -20" with j = 2; negatives get no "+" because the minus comes from the number
	/// itself. When owned is false each row reads "???".
	/// </summary>
	private void UpdateDesc(EquipmentData data, bool owned) {
		int j = 0;
		
		if (j < 6 && data.Damage != 0) {
			string posOrNeg = (data.Damage > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "DAMAGE  " + posOrNeg + data.Damage : "???";
			j++;
		}
		
		if (j < 6 && data.HP != 0) {
			string posOrNeg = (data.HP > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "MAX HP " + posOrNeg + data.HP : "???";
			j++;
		}
		
		if (j < 6 && data.AP != 0) {
			string posOrNeg = (data.AP > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "MAX AP " + posOrNeg + data.AP : "???";
			j++;
		}
		
		if (j < 6 && data.RegenAP != 0) {
			string posOrNeg = (data.RegenAP > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "AP REGEN " + posOrNeg + data.RegenAP : "???";
			j++;
		}
		
		if (j < 6 && data.Evasion != 0f) {
			string posOrNeg = (data.Evasion > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "EVA    " + posOrNeg + data.Evasion : "???";
			j++;
		}
		
		if (j < 6 && data.Accuracy != 0f) {
			string posOrNeg = (data.Accuracy > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "ACC    " + posOrNeg + data.Accuracy : "???";
			j++;
		}
		
		if (j < 6 && data.AntiStun) {
			equipDescs[j].text = owned ? "ANTI-STUN" : "???";
			j++;
		}
		
		if (j < 6 && data.AntiPoison) {
			equipDescs[j].text = owned ? "ANTI-POISON" : "???";
			j++;
		}
		
		if (j < 6 && data.AntiSilence) {
			equipDescs[j].text = owned ? "ANTI-SILENCE" : "???";
			j++;
		}
		
		if (j < 6 && data.CR != 0f) {
			string posOrNeg = (data.CR > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "CRT RATE " + posOrNeg + data.CR : "???";
			j++;
		}
		
		if (j < 6 && data.CD != 0f) {
			string posOrNeg = (data.CD > 0) ? "+" : string.Empty;
			equipDescs[j].text = owned ? "CRT DMG " + posOrNeg +  data.CD + "%" : "???";
			j++;
		}

		// The first j stat rows are activated and passed to the layouter and the rest are hidden,
		// so rows from a previous item do not stay visible.
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < itemStats.Length; i++) {
			if (i < j) {
				itemStats[i].gameObject.SetActive(true);
				items.Add(itemStats[i]);
			} else {
				itemStats[i].gameObject.SetActive(false);
			}
		}

		layouter.ApplyLayout(items, 3);
	}

	/// <summary>
	/// Both skills come from the unit's Skill1 and Skill2 ids, and each skill's name doubles as its
	/// icon sprite name.
	/// </summary>
	private void UpdateSkillWindow() {
		equipmentRoot.SetActive(false);
		skillRoot.SetActive(true);
		
		// skill 1
		SkillData sd = ZenvonixData.SkillDictionary[ZenvonixData.UnitDictionary[unitID].Skill1];
		skillName1.text = HolyEmpireHelper.Capitalize(sd.Name);
		skillDescription1.text = ZenvonixData.DecryptSkillDescription(sd, 0);
		skillIcon1.spriteName = sd.Name;

		// skill 2
		sd = ZenvonixData.SkillDictionary[ZenvonixData.UnitDictionary[unitID].Skill2];
		skillName2.text = HolyEmpireHelper.Capitalize(sd.Name);
		skillDescription2.text = ZenvonixData.DecryptSkillDescription(sd, 0);
		skillIcon2.spriteName = sd.Name;
	}

	/// <summary>
	/// Opening fills the status block and the chosen tab before the fade starts, so the content is
	/// in place while alpha rises. A call while already showing does nothing.
	/// </summary>
	public void Show(bool showEquip) {
		if (!isShowing) {
			isShowing = true;
			panel.gameObject.SetActive(true);
			ShowStatus(unitID);
			
			if (showEquip) {
				ShowTab(1);
			} else {
				ShowTab(0);
			}

			// A running Animate reads isShowing every frame, so a reversal mid-fade turns it
			// around.
			if (!isAnimating) StartCoroutine(Animate());
		}
	}

	/// <summary>
	/// Ignored while the equipment menu is transitioning, so the panel cannot fade out underneath
	/// it.
	/// </summary>
	public void Hide() {
		if (isTransitioning) return;
		if (isShowing) {
			isShowing = false;
			if (!isAnimating) StartCoroutine(Animate());
		}
	}
	
	
	/// <summary>
	/// Example: with dur 0.3, after 0.15 s of fading in t is 0.15 and the curve is sampled at 0.5.
	/// Clamping t to [0, dur] makes the loop end exactly at an end point. At the end the panel's
	/// active state follows isShowing, and unused assets are released, which can include an
	/// illustration or atlas replaced while the panel was open.
	/// </summary>
	private IEnumerator Animate() {
		isAnimating = true;
		
		while (isShowing ? t < dur : t > 0f) {
			if (isShowing) {
				t += Time.deltaTime;
				if (t > dur) t = dur;
			} else {
				t -= Time.deltaTime;
				if (t < 0f) t = 0f;
			}
			Interpolate();
			yield return null;
		}
		
		panel.gameObject.SetActive(isShowing);
		isAnimating = false;
		Resources.UnloadUnusedAssets();
	}
	
	private void Interpolate() {	
		panel.alpha = fadeCurve.Evaluate(t/dur);
	}
	
	/// <summary>
	/// If the hero has a saved item it is removed; otherwise the equipment menu is opened to pick
	/// one.
	/// </summary>
	private void EquipUnequip() {
		if (Data.LoadHeroEquipment(unitID) > 0) {
			Unequip();
		} else {
			ShowEquip();
		}
	}

	/// <summary>
	/// Order: the item leaves the inventory, the hero's slot is saved, then the player is saved.
	/// Both windows are then redrawn from the saved state before the equipment menu closes over the
	/// updated panel.
	/// </summary>
	private void Equip() {
		if (isTransitioning) return;
		
		player.RemoveFromInventory(selectedEquipment.id);
		Data.SaveHeroEquipment(unitID, selectedEquipment.id);
		player.Save();
		
		UpdateEquipmentWindow();
		UpdateStatusWindow();
		HideEquip();
	}

	/// <summary>
	/// Returns the saved item to the inventory and writes 0 to the slot, which the equipment and
	/// status windows read as empty.
	/// </summary>
	private void Unequip() {
		if (isTransitioning) return;
		
		int equipmentID = Data.LoadHeroEquipment(unitID);
		
		player.AddToInventory(equipmentID);
		
		Data.SaveHeroEquipment(unitID, 0);
		player.Save();
		
		UpdateEquipmentWindow();
		UpdateStatusWindow();
	}

	private void ShowEquip() {
		if (isTransitioning) return;
		
		StartCoroutine(StartShowingEquip());
	}

	/// <summary>
	/// The panel is deactivated only after the menu finishes animating, and isTransitioning stays
	/// set for the whole wait. isShowing is left true, so the detail panel still counts as open
	/// while hidden behind the menu.
	/// </summary>
	private IEnumerator StartShowingEquip() {
		isTransitioning = true;
		equipmentMenu.Show();
		
		while (equipmentMenu.IsAnimating) {
			yield return null;
		}

		panel.gameObject.SetActive(false);
		isTransitioning = false;
	}

	private void HideEquip() {
		if (isTransitioning) return;
		
		StartCoroutine(StartHidingEquip());
	}

	/// <summary>
	/// The panel is reactivated before the menu starts hiding, so it is already present while the
	/// menu fades out; input stays blocked until the menu stops animating.
	/// </summary>
	private IEnumerator StartHidingEquip() {
		panel.gameObject.SetActive(true);
		isTransitioning = true;
		equipmentMenu.Hide();

		while (equipmentMenu.IsAnimating) {
			yield return null;
		}
		
		isTransitioning = false;
	}
}
