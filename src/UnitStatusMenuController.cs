/*
 * Drives a unit status panel. ShowStatus stores the unit id and ruler, fills the stat labels from
 * per-level tables plus rank and hero-equipment bonuses, and opens tab 0; ShowTab switches between
 * the two skill tabs and the equipment tab. Buying a unit or skill level takes two steps: a
 * ShowConfirm method slides in a cost window and blinks the level bar that would be gained, then
 * Upgrade calls the WorldController and HideConfirmWindow tweens the window out and refreshes the
 * views. While a unit-upgrade confirmation is open, currentTab holds 3 and lastTab holds the tab
 * to return to. Show and Hide fade the whole panel through one shared timer, t.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("World/UnitStatusMenuController")]
public class UnitStatusMenuController : MonoBehaviour
{
   private const float ConfirmWindowTransitionDuration = 0.2f;
   private const string normalFrame                    = "goldframe.psd";
   private const string starFrame                      = "goldframe2.psd";

   public          UIPanel       panel;
   private         bool          isAnimating;
   private         bool          isShowing;
   /// <summary>
   /// Fade position in seconds, kept between 0 and dur; Animate raises it while showing and lowers
   /// it while hiding, and Interpolate maps t/dur through fadeCurve to the panel alpha.
   /// </summary>
   private         float         t;
   private         float         dur      = 0.3f;
   public          AnimationCurve fadeCurve;

   public UI2DSprite charImage;

   public UILabel unitName;
   public UILabel rangeLabel;
   public UILabel hpValue;
   public UISprite hpUp;
   public UILabel apValue;
   public UISprite apUp;
   public UILabel damageValue;
   public UISprite damageUp;
   public UILabel accValue;
   public UISprite accUp;
   public UILabel evaValue;
   public UISprite evaUp;
   public UILabel crValue;
   public UISprite crUp;
   public UILabel cdValue;
   public UISprite cdUp;
   public UILabel apRegenValue;
   public UISprite apRegenUp;
   public UISprite[] unitLevel;
   public UIButton trainButton;
   public UILabel trainButtonLabel;

   public Transform TabWindowRoot;

   /// <summary>
   /// 0, 1 and 2 are the skill 1, skill 2 and equipment tabs; ShowConfirmUnitUpgrade sets 3 so
   /// Upgrade and the blink coroutines treat the unit level bar as the target.
   /// </summary>
   private int   currentTab;

   public UIButton  skill1Button;
   public UISprite  skill1Sprite;
   public UILabel   skill1Label;
   /// <summary>
   /// HighlightTab moves the selected tab sprite to yOffset and every other tab sprite to yStart.
   /// </summary>
   public float     yOffset = 230f;
   public float     yStart  = 220f;
   public UIButton  skill2Button;
   public UISprite  skill2Sprite;
   public UILabel   skill2Label;
   public UIButton equipmentButton;
   public UISprite equipmentSprite;
   public UISprite equipmentFrame;
   public UILabel equipmentLabel;
   public Color   highlightColor;
   public Color   normalColor;
   /// <summary>
   /// Selected tab button; skill code compares it with skill1Button and skill2Button to choose
   /// skill 1 or 2, and it keeps its value while currentTab is 3.
   /// </summary>
   private       UIButton highlightedTab;

   public GameObject  skillRoot;
   public UILabel     skillName;
   public UILabel     skillDescription;
   public UISprite    skillIcon;
   public UISprite[]  skillLevels;
   public UILabel     skill1ButtonLabel;
   public UIButton    skillUpgradeButton;
   public UILabel     skill1UpgradeButtonLabel;

   public GameObject  equipmentRoot;
   public UILabel     equipmentName;
   public UILabel     equipmentDescription;
   public UISprite    equipmentIcon;
   public Transform[] itemStats;
   public Azure2DLayouter layouter;
   public UILabel[]   equipDescs;

   private int      unitID;
   private Ruler   ruler;

   public Transform ConfirmWindow;
   public Transform RootConfirmLeft;
   public Transform RootConfirmRight;
   public AzureTweener confirmTweener;

   public UIButton   confirmOKButton;
   public UILabel    confirmMessage;
   public UILabel    confirmGold;
   public UILabel    confirmStone;

   public ParticleSystem levelUp;
   public Transform      unitLevelRoot;
   public Transform      skillLevelRoot;

   /// <summary>
   /// Filled by UpdateSkillWindow and read by ShowConfirmSkillUpgrade, so the skill view must be
   /// drawn before a skill confirmation opens.
   /// </summary>
   private SkillData lastSkillData;
   /// <summary>
   /// Skill text saved before the confirm preview replaced it; null means StartHidingConfirmWindow
   /// writes nothing back.
   /// </summary>
   private string    lastDescription;
   /// <summary>
   /// Loop flag for StartBlinkingLevelbar; StopBlinking clears it, and the blink coroutine exits at
   /// its next loop check.
   /// </summary>
   private bool      isBlinking;
   /// <summary>
   /// The bar being blinked and its index, kept so StartStoppingBlink can settle that same bar.
   /// </summary>
   private UISprite  lastSprite;
   private int       lastLevel;
   private int       lastTab;
   private Coroutine blinkRoutine;
   
   private WorldController world;

   public bool IsAnimating { 
      
      get {
         return isAnimating;
      }
   }

   private void Start()
   {
      // Looked up once; Upgrade needs it for every purchase.
      world = FindObjectOfType<WorldController>();
   }

   /// <summary>
   /// The stat view is filled before ShowTab(0), and ShowTab also closes any pending confirmation;
   /// the skill 2 and equipment buttons are then shown only for units that have them.
   /// </summary>
   public void ShowStatus(int unitID, Ruler ruler){
      this.unitID = unitID;
      this.ruler  = ruler;
      UpdateStatusWindow();

      ShowTab(0);

      bool isHero = ZenvonixData.UnitDictionary[unitID].IsHero();
      bool hasSkill2 = ZenvonixData.UnitDictionary[unitID].HasSkill2();
      // Units with a second skill label the first tab "SKILL I"; other units label it "SKILL".
      skill1ButtonLabel.text = hasSkill2 ? "SKILL I" : "SKILL";
      skill2Button.gameObject.SetActive(hasSkill2);
      equipmentButton.gameObject.SetActive(isHero);
   }

   private void UpdateStatusWindow(){
      // The ruler's level is 1-based, so subtracting one gives the index into the per-level arrays
      // and the last bar to light. Example: level 3 gives index 2, so bars 0 to 2 take their level
      // colours and the rest turn gray.
      int unitLevelValue = ruler.GetCurrentUnitLevel(unitID) - 1;
      for(int i = 0; i < unitLevel.Length; i++){
         if(i <= unitLevelValue){
            unitLevel[i].color = ZenvonixConstants.COLOR_LEVEL_ENABLED[i];
         }else{
            unitLevel[i].color = Color.gray;
         }
      }
      
      // The rank bonus adds only to HP, damage, accuracy and evasion; AP and the crit values come
      // from the tables alone.
      RankBonus rankBonus = PlayerController.GetCurrentRankBonus();
      UnitData data = ZenvonixData.UnitDictionary[unitID];

      int unitHP = data.HP[unitLevelValue] + rankBonus.HP;
      int unitAP = data.AP[unitLevelValue];
      float unitDamage = data.DMG[unitLevelValue] + rankBonus.DMG;
      float unitAcc = data.Acc[unitLevelValue] + rankBonus.ACC;
      float unitEva = data.Eva[unitLevelValue] + rankBonus.EVA;
      float unitCRate = data.CritRate[unitLevelValue];
      // CritDMG is stored as a fraction over base damage: 0.5 gives 100 * (1 + 0.5) = 150, shown
      // as "150%".
      float unitCDamage = 100f * (1f + data.CritDMG[unitLevelValue]);
      // AP regen starts at 1, and only equipment changes it.
      int unitApRegen = 1;

      // Each value label starts with a white colour tag; an equipment modifier replaces it with
      // one tag when positive and another when negative, and the number is appended after the tag
      // further down.
      hpValue.text = "[FFFFFF]";
      apValue.text = "[FFFFFF]";
      damageValue.text = "[FFFFFF]";
      accValue.text = "[FFFFFF]";
      evaValue.text = "[FFFFFF]";
      crValue.text = "[FFFFFF]";
      cdValue.text = "[FFFFFF]";
      apRegenValue.text = "[FFFFFF]";

      // Only heroes with a saved equipment id above 0 get item modifiers; an id of 0 or less means
      // nothing is equipped.
      if(data.IsHero()){
         int itemID = Data.LoadHeroEquipment(unitID);
         if(itemID > 0){
            EquipmentData item = ZenvonixData.EquipmentDictionary[itemID];

            unitHP += item.HP;
            if(item.HP > 0){
               hpValue.text = "[00FB10]";
            }else if(item.HP < 0){
               hpValue.text = "[FB1000]";
            }

            unitAP += item.AP;
            if(item.AP > 0){
               apValue.text = "[00FB10]";
            }else if(item.AP < 0){
               apValue.text = "[FB1000]";
            }

            unitDamage += item.Damage;
            if(item.Damage > 0){
               damageValue.text = "[00FB10]";
            }else if(item.Damage < 0){
               damageValue.text = "[FB1000]";
            }

            unitAcc += item.Accuracy;
            if(item.Accuracy > 0){
               accValue.text = "[00FB10]";
            }else if(item.Accuracy < 0){
               accValue.text = "[FB1000]";
            }

            unitEva += item.Evasion;
            if(item.Evasion > 0){
               evaValue.text = "[00FB10]";
            }else if(item.Evasion < 0){
               evaValue.text = "[FB1000]";
            }

            unitCRate += item.CR;
            if(item.CR > 0){
               crValue.text = "[00FB10]";
            }else if(item.CR < 0){
               crValue.text = "[FB1000]";
            }

            unitCDamage += item.CD;
            if(item.CD > 0){
               cdValue.text = "[00FB10]";
            }else if(item.CD < 0){
               cdValue.text = "[FB1000]";
            }

            unitApRegen += item.RegenAP;
            if(item.RegenAP > 0){
               apRegenValue.text = "[00FB10]";
            }else if(item.RegenAP < 0){
               apRegenValue.text = "[FB1000]";
            }
         }
      }

      unitName.text = HolyEmpireHelper.Capitalize(data.Name);
      rangeLabel.text = data.Type == UnitData.UNIT_TYPE.SHORT_ATK ? "SHORT-RANGED" : "LONG-RANGED";
      hpValue.text += unitHP.ToString();
      apValue.text += unitAP.ToString();
      damageValue.text += unitDamage.ToString();
      accValue.text += unitAcc.ToString();
      evaValue.text += unitEva.ToString();
      crValue.text += unitCRate.ToString();
      cdValue.text += unitCDamage + "%";
      apRegenValue.text += unitApRegen.ToString();

      // After the illustration is swapped, UnloadUnusedAssets releases assets that nothing
      // references any more, such as the previous unit's illustration.
      charImage.sprite2D = ZenvonixData.Get2DIllustration(data.Name);
      Resources.UnloadUnusedAssets();

      // Turns the train button on again, or shows MAX with the button disabled when the ruler
      // reports the unit as maxed.
      EnableTrainButton(true);
   }

   /// <summary>
   /// Always shows the skill view, but fills it only when a skill tab is highlighted; otherwise it
   /// keeps its earlier content.
   /// </summary>
   private void UpdateSkillWindow(){
      equipmentRoot.SetActive(false);
      skillRoot.SetActive(true);

      if(highlightedTab == skill1Button || highlightedTab == skill2Button){
         
         bool isSkill1 = highlightedTab == skill1Button;
         // The 1-based skill level from the ruler becomes a 0-based index, in the same way as the
         // unit level bar.
         int skillLevel = (isSkill1 ? ruler.GetCurrentSkill1Level(unitID) : ruler.GetCurrentSkill2Level(unitID)) - 1;
         for(int i = 0; i < skillLevels.Length; i++){
            if(i <= skillLevel){
               skillLevels[i].color = ZenvonixConstants.COLOR_LEVEL_ENABLED[i];
            }else{
               skillLevels[i].color = Color.gray;
            }
         }

         // The skill id comes from the unit's Skill1 or Skill2 field; the looked-up data is kept
         // for the confirm preview.
         lastSkillData = ZenvonixData.SkillDictionary[isSkill1 ? ZenvonixData.UnitDictionary[unitID].Skill1 : ZenvonixData.UnitDictionary[unitID].Skill2];
         skillName.text = HolyEmpireHelper.Capitalize(lastSkillData.Name);
         skillDescription.text = ZenvonixData.DecryptSkillDescription(lastSkillData, skillLevel);

         skillIcon.spriteName = lastSkillData.Name;

         EnableUpgradeButton(true);
      }
   }

   private void UpdateEquipmentWindow(){
      skillRoot.SetActive(false);
      equipmentRoot.SetActive(true);

      int itemID = Data.LoadHeroEquipment(unitID);
      // With no item, every stat line is hidden, the plain frame and placeholder texts are shown,
      // and the icon is turned off.
      if(itemID <= 0){
         HideEqDesc();
         equipmentFrame.spriteName = normalFrame;
         equipmentIcon.gameObject.SetActive(false);
         equipmentDescription.text = "No bonus effect";
         equipmentName.text = "NOTHING";
      }else{
         EquipmentData itemData = ZenvonixData.EquipmentDictionary[itemID];
         // Rarity 7 gets the star frame; every other rarity gets the plain one.
         equipmentFrame.spriteName = itemData.Rarity != 7 ? normalFrame : starFrame;
         equipmentIcon.gameObject.SetActive(true);
         // The atlas is loaded from Resources under "Atlas/" only when its name differs, so the
         // same atlas is not reloaded for each item.
         if(equipmentIcon.atlas.name != itemData.AtlasName){
            equipmentIcon.atlas = Resources.Load<UIAtlas>("Atlas/" + itemData.AtlasName);
         }
         equipmentIcon.spriteName = itemData.Name + ".psd";
         equipmentDescription.text = string.Empty;
         equipmentName.text = HolyEmpireHelper.Capitalize(itemData.Name);
         UpdateDesc(itemData, true);
         Resources.UnloadUnusedAssets();
      }
   }

   private void HideEqDesc(){
      for(int i = 0; i < itemStats.Length; i++){
         itemStats[i].gameObject.SetActive(false);
      }
   }
   /// <summary>
   /// Writes one line for each nonzero stat or set immunity flag, in a fixed order, and stops after
   /// six; owned false shows "???" instead of the values. Example: Damage 5, HP -20 and AntiStun
   /// give "DAMAGE  +5", "MAX HP -20" and "ANTI-STUN", leaving descId at 3. Negative values get no
   /// prefix because the number prints its own minus sign.
   /// </summary>
   private void UpdateDesc(EquipmentData data, bool owned){
      int descId = 0;

      if(descId < 6 && data.Damage != 0){
         string signStr = data.Damage > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "DAMAGE  " + signStr + data.Damage : "???";
         descId++;
      }

      if(descId < 6 && data.HP != 0){
         string signStr = data.HP > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "MAX HP " + signStr + data.HP : "???";
         descId++;
      }

      if(descId < 6 && data.AP != 0){
         string signStr = data.AP > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "MAX AP " + signStr + data.AP : "???";
         descId++;
      }

      if(descId < 6 && data.RegenAP != 0){
         string signStr = data.RegenAP > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "AP REGEN " + signStr + data.RegenAP : "???";
         descId++;
      }

      if(descId < 6 && data.Evasion != 0){
         string signStr = data.Evasion > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "EVA    " + signStr + data.Evasion : "???";
         descId++;
      }

      if(descId < 6 && data.Accuracy != 0){
         string signStr = data.Accuracy > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "ACC    " + signStr + data.Accuracy : "???";
         descId++;
      }

      if(descId < 6 && data.AntiStun){
         equipDescs[descId].text = owned ? "ANTI-STUN" : "???";
         descId++;
      }

      if(descId < 6 && data.AntiPoison){
         equipDescs[descId].text = owned ? "ANTI-POISON" : "???";
         descId++;
      }

      if(descId < 6 && data.AntiSilence){
         equipDescs[descId].text = owned ? "ANTI-SILENCE" : "???";
         descId++;
      }

      if(descId < 6 && data.CR != 0){
         string signStr = data.CR > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "CRT RATE " + signStr + data.CR : "???";
         descId++;
      }

      if(descId < 6 && data.CD != 0){
         string signStr = data.CD > 0 ? "+" : string.Empty;
         equipDescs[descId].text = owned ? "CRT DMG " + signStr + data.CD + "%" : "???";
         descId++;
      }

      // Only the first descId stat rows are turned on and passed to the layouter, so hidden rows
      // take no layout space.
      System.Collections.Generic.List<Transform> active = new System.Collections.Generic.List<Transform>();
      for(int i = 0; i < itemStats.Length; i++){
         if(i < descId){
            itemStats[i].gameObject.SetActive(true);
            active.Add(itemStats[i]);
         }else{
            itemStats[i].gameObject.SetActive(false);
         }
      }

      layouter.ApplyLayout(active, 3);
   }

   /// <summary>
   /// Each of the three tab sprites is checked against tab; a sprite matching none of them resets
   /// every tab to the normal position and colour.
   /// </summary>
   private void HighlightTab(UISprite tab){
      Vector3 pos = skill1Sprite.transform.localPosition;
      bool isHighlighted = skill1Sprite == tab;
      pos.y = isHighlighted ? yOffset : yStart;
      skill1Sprite.transform.localPosition = pos;
      skill1Label.color = isHighlighted ? highlightColor : normalColor;

      pos = skill2Sprite.transform.localPosition;
      isHighlighted = skill2Sprite == tab;
      pos.y = isHighlighted ? yOffset : yStart;
      skill2Sprite.transform.localPosition = pos;
      skill2Label.color = isHighlighted ? highlightColor : normalColor;

      pos = equipmentSprite.transform.localPosition;
      isHighlighted = equipmentSprite == tab;
      pos.y = isHighlighted ? yOffset : yStart;
      equipmentSprite.transform.localPosition = pos;
      equipmentLabel.color = isHighlighted ? highlightColor : normalColor;
   }

   private void HideUpArrow(){
      hpUp.gameObject.SetActive(false);
      apUp.gameObject.SetActive(false);
      damageUp.gameObject.SetActive(false);
      accUp.gameObject.SetActive(false);
      evaUp.gameObject.SetActive(false);
      crUp.gameObject.SetActive(false);
      cdUp.gameObject.SetActive(false);
      apRegenUp.gameObject.SetActive(false);
   }
   #region  BUTTON_LOGIC

   /// <summary>
   /// Closing the confirmation first means that switching tabs cancels a pending purchase and its
   /// blink. A value outside 0 to 2 only stores currentTab.
   /// </summary>
   public void ShowTab(int tab){
      HideConfirmWindow();
      currentTab = tab;
      switch(tab){
      case 0:
         highlightedTab = skill1Button;
         HighlightTab(skill1Sprite);
         UpdateSkillWindow();
         break;

      case 1:
         highlightedTab = skill2Button;
         HighlightTab(skill2Sprite);
         UpdateSkillWindow();
         break;

      case 2:
         highlightedTab = equipmentButton;
         HighlightTab(equipmentSprite);
         UpdateEquipmentWindow();
         break;
      default:
         break;
      }
   }

   /// <summary>
   /// Ignored while the panel fades or the confirm window tweens. currentTab 3 buys a unit level,
   /// and a highlighted skill tab buys that skill's level; in each case the purchase call comes
   /// before HideConfirmWindow, whose refresh and blink settling read the ruler's levels.
   /// </summary>
   public void Upgrade(){
      if(isAnimating || confirmTweener.IsTweening){
         return;
      }
      if(currentTab == 3){
         world.BuyUpgrade(unitID);
         HideConfirmWindow();
         levelUp.transform.position = unitLevelRoot.position;
         // The particle is moved to the bar that changed, and its start size is set to its own x
         // scale.
         levelUp.startSize = levelUp.transform.localScale.x;
         levelUp.Play();
      }else if(highlightedTab == skill1Button || highlightedTab == skill2Button){
         if(highlightedTab == skill1Button){
            world.BuyUpgradeSkill1(unitID);
         }else{
            world.BuyUpgradeSkill2(unitID);
         }
         // Cleared so that the pre-purchase text is not written back; UpdateSkillWindow then
         // redraws the description for the new level.
         lastDescription = null;
         HideConfirmWindow();
         levelUp.transform.position = skillLevelRoot.position;
         levelUp.startSize = levelUp.transform.localScale.x;
         levelUp.Play();
      }
   }

   public void ShowConfirmUnitUpgrade(){
      if(isAnimating || confirmTweener.IsTweening){
         return;
      }
      // Disables the train button, slides the confirm window in on the right side, and previews
      // next-level stats in the status labels.
      EnableTrainButton(false);
      StartCoroutine(StartShowingConfirmWindow(false));

      // The 1-based level used directly as an index selects the next level's entry: at level 2,
      // index 2 holds level 3 stats. The cost table is indexed by unit id and this same value.
      int currentLevel = ruler.GetCurrentUnitLevel(unitID);
      Resource cost = ZenvonixConstants.UNIT_UPGRADE_COST[unitID][currentLevel];

      UpdateCostText(cost);

      lastTab = currentTab;
      // currentTab must become 3 before the blink coroutine starts, because that coroutine runs to
      // its first yield at once and chooses the unit bar only when currentTab is 3.
      currentTab = 3;
      blinkRoutine = StartCoroutine(StartBlinkingLevelbar());

      UnitData data = ZenvonixData.UnitDictionary[unitID];

      int unitLevelValue = ruler.GetCurrentUnitLevel(unitID);
      RankBonus rankBonus = PlayerController.GetCurrentRankBonus();
      int unitHP = data.HP[unitLevelValue] + rankBonus.HP;
      int unitAP = data.AP[unitLevelValue];
      float unitDamage = data.DMG[unitLevelValue] + rankBonus.DMG;
      float unitAcc = data.Acc[unitLevelValue] + rankBonus.ACC;
      float unitEva = data.Eva[unitLevelValue] + rankBonus.EVA;
      float unitCRate = data.CritRate[unitLevelValue];
      float unitCDamage = 100f * (1f + data.CritDMG[unitLevelValue]);
      int unitApRegen = 1;

      hpValue.text = "[FFFFFF]";
      apValue.text = "[FFFFFF]";
      damageValue.text = "[FFFFFF]";
      accValue.text = "[FFFFFF]";
      evaValue.text = "[FFFFFF]";
      crValue.text = "[FFFFFF]";
      cdValue.text = "[FFFFFF]";
      apRegenValue.text = "[FFFFFF]";

      if(data.IsHero()){
         int itemID = Data.LoadHeroEquipment(unitID);
         if(itemID > 0){
            EquipmentData item = ZenvonixData.EquipmentDictionary[itemID];

            unitHP += item.HP;
            if(item.HP > 0){
               hpValue.text = "[00FB10]";
            }else if(item.HP < 0){
               hpValue.text = "[FB1000]";
            }

            unitAP += item.AP;
            if(item.AP > 0){
               apValue.text = "[00FB10]";
            }else if(item.AP < 0){
               apValue.text = "[FB1000]";
            }

            unitDamage += item.Damage;
            if(item.Damage > 0){
               damageValue.text = "[00FB10]";
            }else if(item.Damage < 0){
               damageValue.text = "[FB1000]";
            }

            unitAcc += item.Accuracy;
            if(item.Accuracy > 0){
               accValue.text = "[00FB10]";
            }else if(item.Accuracy < 0){
               accValue.text = "[FB1000]";
            }

            unitEva += item.Evasion;
            if(item.Evasion > 0){
               evaValue.text = "[00FB10]";
            }else if(item.Evasion < 0){
               evaValue.text = "[FB1000]";
            }

            unitCRate += item.CR;
            if(item.CR > 0){
               crValue.text = "[00FB10]";
            }else if(item.CR < 0){
               crValue.text = "[FB1000]";
            }

            unitCDamage += item.CD;
            if(item.CD > 0){
               cdValue.text = "[00FB10]";
            }else if(item.CD < 0){
               cdValue.text = "[FB1000]";
            }

            unitApRegen += item.RegenAP;
            if(item.RegenAP > 0){
               apRegenValue.text = "[00FB10]";
            }else if(item.RegenAP < 0){
               apRegenValue.text = "[FB1000]";
            }
         }
      }

      // Up arrows compare the base tables between the current and next level only, so rank and
      // equipment bonuses never raise an arrow.
      int previousLevel = unitLevelValue - 1;

      bool highlighted;

      highlighted = data.HP[previousLevel] < data.HP[unitLevelValue];
      hpValue.text += unitHP.ToString();
      hpUp.gameObject.SetActive(highlighted);

      highlighted = data.AP[previousLevel] < data.AP[unitLevelValue];
      apValue.text += unitAP.ToString();
      apUp.gameObject.SetActive(highlighted);

      highlighted = data.DMG[previousLevel] < data.DMG[unitLevelValue];
      damageValue.text += unitDamage.ToString();
      damageUp.gameObject.SetActive(highlighted);

      highlighted = data.Acc[previousLevel] < data.Acc[unitLevelValue];
      accValue.text += unitAcc.ToString();
      accUp.gameObject.SetActive(highlighted);

      highlighted = data.Eva[previousLevel] < data.Eva[unitLevelValue];
      evaValue.text += unitEva.ToString();
      evaUp.gameObject.SetActive(highlighted);

      highlighted = data.CritRate[previousLevel] < data.CritRate[unitLevelValue];
      crValue.text += unitCRate.ToString();
      crUp.gameObject.SetActive(highlighted);

      highlighted = data.CritDMG[previousLevel] < data.CritDMG[unitLevelValue];
      cdValue.text += unitCDamage + "%";
      cdUp.gameObject.SetActive(highlighted);
      apRegenValue.text += unitApRegen;
   }

   /// <summary>
   /// Opens the confirm window on the left side and blinks the next skill bar. currentTab is left
   /// unchanged, so highlightedTab decides which skill is meant.
   /// </summary>
   public void ShowConfirmSkillUpgrade(){
      if(isAnimating || confirmTweener.IsTweening){
         return;
      }

      EnableUpgradeButton(false);
      StartCoroutine(StartShowingConfirmWindow(true));
      blinkRoutine = StartCoroutine(StartBlinkingLevelbar());

      int skillLevel = 0;
      bool isSkill1 = highlightedTab == skill1Button;
      // The visible description is saved before the coloured preview for the next level replaces
      // it, so that hiding without buying can restore it.
      lastDescription = skillDescription.text;
      skillLevel = isSkill1 ? ruler.GetCurrentSkill1Level(unitID) : ruler.GetCurrentSkill2Level(unitID);
      int skillID = isSkill1 ? ZenvonixData.UnitDictionary[unitID].Skill1 : ZenvonixData.UnitDictionary[unitID].Skill2;
      // The cost is indexed by skill id and the current 1-based skill level.
      Resource cost = ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillID][skillLevel];
      skillDescription.text = ZenvonixData.GetSkillDescriptionWithColor(lastSkillData, skillLevel);

      UpdateCostText(cost);
   }

   /// <summary>
   /// Blinks the bar at the index equal to the current 1-based level, which is the first unlit bar.
   /// It sets that bar gray, then moves t between 0 and 0.75 s, lerping from gray to that level's
   /// colour and pausing 0.25 s at full colour, until isBlinking is cleared.
   /// </summary>
   private IEnumerator StartBlinkingLevelbar(){
      isBlinking = true;

      if(currentTab == 3){
         lastLevel = ruler.GetCurrentUnitLevel(unitID);
         lastSprite = unitLevel[lastLevel];

      }else if(highlightedTab == skill1Button){
         lastLevel = ruler.GetCurrentSkill1Level(unitID);
         lastSprite = skillLevels[lastLevel];

      }else if(highlightedTab == skill2Button){
         lastLevel = ruler.GetCurrentSkill2Level(unitID);
         lastSprite = skillLevels[lastLevel];
      }

      lastSprite.color = Color.gray;

      float t = 0f;
      float duration = 0.75f;

      bool isFading = false;
      while(isBlinking){
         if(isFading){
            t -= Time.deltaTime;
            if(t <= 0f){
               t = 0f;
               isFading = false;
            }
         }else{
            t += Time.deltaTime;
            if(t >= duration){
               t = duration;
               isFading = true;
               yield return new WaitForSeconds(0.25f);
            }
         }

         lastSprite.color = Color.Lerp(Color.gray, ZenvonixConstants.COLOR_LEVEL_ENABLED[lastLevel], t/duration);

         yield return null;
      }
   }

   /// <summary>
   /// Runs only while a blink is active; it clears the flag and starts the settling fade.
   /// </summary>
   private void StopBlinking(){
      if(isBlinking){
         isBlinking = false;
         StartCoroutine(StartStoppingBlink());
      }
   }

   private IEnumerator StartStoppingBlink(){
      // Waiting on the blink coroutine lets it leave its loop before the settling fade writes to
      // the same sprite.
      yield return blinkRoutine;
      Color startColor = lastSprite.color;
      float t = 0f;
      float duration = 0.1f;

      bool isFading = false;

      // If the level did not rise past lastLevel, the bar fades to gray over 0.1 s; otherwise it
      // fades to its colour. Example: lastLevel 2 and a new ruler level of 3 give 2 >= 3 as false,
      // so the bar lights up.
      if(currentTab == 3){
         isFading = lastLevel >= ruler.GetCurrentUnitLevel(unitID);
         
      }else if(highlightedTab == skill1Button){
         isFading = lastLevel >= ruler.GetCurrentSkill1Level(unitID);

      }else if(highlightedTab == skill2Button){
         isFading = lastLevel >= ruler.GetCurrentSkill2Level(unitID);
      }

      Color targetColor = isFading ? Color.gray : ZenvonixConstants.COLOR_LEVEL_ENABLED[lastLevel];
      while(t < duration){
         t += Time.deltaTime;
         if(t >= duration){
            t = duration;
         }
         lastSprite.color = Color.Lerp(startColor, targetColor, t/duration);
         yield return null;
      }
   }

   /// <summary>
   /// Places the window at the left or right root, activates it and resets the tweener, waits one
   /// frame, then tweens the window in and returns once the tween ends.
   /// </summary>
   private IEnumerator StartShowingConfirmWindow(bool isLeft){
      Vector3 target = isLeft ? RootConfirmLeft.position : RootConfirmRight.position;
      
      ConfirmWindow.position = target;
      ConfirmWindow.gameObject.SetActive(true);

      confirmTweener.Reset();
      yield return null;
      confirmTweener.Tween();

      while(confirmTweener.IsTweening){
         yield return null;
      }
   }

   /// <summary>
   /// Gold and stone each turn red when the ruler's totals fall short; the OK button's collider is
   /// enabled only when both are enough, so otherwise it receives no clicks.
   /// </summary>
   private void UpdateCostText(Resource cost){
      confirmGold.text = cost.gold.ToString();
      bool goldEnough = ruler.TotalResources.gold >= cost.gold;
      confirmGold.color = goldEnough ? Color.white : Color.red;

      confirmStone.text = cost.stone.ToString();
      bool stoneEnough = ruler.TotalResources.stone >= cost.stone;
      confirmStone.color = stoneEnough ? Color.white : Color.red;

      bool enough = goldEnough && stoneEnough;
      confirmOKButton.collider.enabled = enough;
      confirmOKButton.defaultColor = Color.white; 
      confirmOKButton.UpdateColor(true);
   }

   /// <summary>
   /// Blinking stops and the window tweens out only while the panel object is active, and the
   /// window is tweened only if it is open; the up arrows are always hidden.
   /// </summary>
   public void HideConfirmWindow(){
      if(panel.gameObject.activeSelf){
         StopBlinking();
      }
      if(panel.gameObject.activeSelf && ConfirmWindow.gameObject.activeSelf){
         StartCoroutine(StartHidingConfirmWindow());
      }
      HideUpArrow();
   }

   /// <summary>
   /// The description restore and view refresh happen at once while the tween back runs; after the
   /// tween ends and the window is deactivated, currentTab takes lastTab.
   /// </summary>
   private IEnumerator StartHidingConfirmWindow(){
      if(lastDescription != null){
         skillDescription.text = lastDescription;
      }
      confirmTweener.TweenBack();
      if(highlightedTab == skill1Button || highlightedTab == skill2Button){
         UpdateSkillWindow();
      }
      if(currentTab == 3){
         UpdateStatusWindow();
      }

      while(confirmTweener.IsTweening){
         yield return null;
      }
      ConfirmWindow.gameObject.SetActive(false);

      currentTab = lastTab;
   }

   /// <summary>
   /// Passing false only disables the click collider; passing true enables it unless the unit is
   /// maxed, and sets the label to match. Switching the object off and on again re-runs its
   /// OnDisable and OnEnable callbacks.
   /// </summary>
   private void EnableTrainButton(bool enabled){
      if(!enabled){
         trainButton.collider.enabled = false;
         trainButton.gameObject.SetActive(false);
         trainButton.gameObject.SetActive(true);
      }else{
         bool notMaxed = !ruler.IsUpgradeMaxed(unitID);
         trainButton.collider.enabled = notMaxed;
         trainButtonLabel.text = notMaxed ? "TRAIN UNIT" : "MAX";
         trainButton.gameObject.SetActive(false);
         trainButton.gameObject.SetActive(true);
      }
   }

   /// <summary>
   /// Works like EnableTrainButton, but checks the highlighted skill's maxed state.
   /// </summary>
   private void EnableUpgradeButton(bool enabled){
      if(!enabled){
         skillUpgradeButton.collider.enabled = false;
         skillUpgradeButton.gameObject.SetActive(false);
         skillUpgradeButton.gameObject.SetActive(true);
      }else{
         bool isSkill1 = highlightedTab == skill1Button;
         bool notMaxed = isSkill1 ? !ruler.IsSkill1Maxed(unitID) : !ruler.IsSkill2Maxed(unitID);
         skill1UpgradeButtonLabel.text = notMaxed ? "UPGRADE" : "MAX";
         skillUpgradeButton.collider.enabled = notMaxed;
         skillUpgradeButton.gameObject.SetActive(false);
         skillUpgradeButton.gameObject.SetActive(true);
      }
   }

   #endregion

   #region  ANIMATOR
   /// <summary>
   /// Plays the open sound, closes any leftover confirm window without animation, and starts
   /// Animate unless it is already running; a running Animate reads the new isShowing and reverses.
   /// </summary>
   public void Show(){
      if(!isShowing){
         AzureSoundManager2D.PlaySFX("REV3 quest-kertas");
         isShowing = true;
         if(ConfirmWindow.gameObject.activeSelf){
            confirmTweener.Reset();
            ConfirmWindow.gameObject.SetActive(false);
         }
         if(!isAnimating){
            StartCoroutine(Animate());
         }
      }
   }

   public void Hide(){
      if(isShowing){
         AzureSoundManager2D.PlaySFX("SFX_PopupClose");
         isShowing = false;
         if(!isAnimating){
            StartCoroutine(Animate());
         }
      }
   }

   /// <summary>
   /// The loop condition reads isShowing on every frame, so Hide during a fade-in reverses from the
   /// current t. Example: with dur 0.3, hiding at t 0.2 fades out over 0.2 s. The level-up particle
   /// is stopped once a hide finishes.
   /// </summary>
   private IEnumerator Animate(){
      isAnimating = true;
      while(isShowing ? t < dur : t > 0){
         if(isShowing){
            t += Time.deltaTime;
            if(t > dur){
               t = dur;
            }
         }else{
            t -= Time.deltaTime;
            if(t < 0){
               t = 0;
            }
         }

         Interpolate();
         yield return null;
      }
      if(!isShowing){
         levelUp.Stop();
      }

      isAnimating = false;
   }

   private void Interpolate(){
      // t/dur runs from 0 to 1, so fadeCurve is sampled over that range.
      panel.alpha = fadeCurve.Evaluate(t / dur);
   }
   #endregion
}
