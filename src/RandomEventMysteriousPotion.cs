/*
 * Runs a potion random event for one of player 0's two heroes: Trigger chains Show,
 * WaitButtonPress, AnimateResult and Hide in one coroutine. Show picks a hero that still has an
 * unmaxed skill and fades the panel in. WaitButtonPress subscribes HandlePressed to
 * RandomEventButton.Pressed until a YES or NO arrives. AnimateResult is skipped after NO;
 * otherwise it rolls one of four outcomes, applies it to the ruler, saves the world and waits for
 * a tap. isClicked and isCanceled carry the answer from the button handler to the later steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomEventMysteriousPotion : RandomEventModule
{
	public UIPanel panel;
	public UI2DSprite sprite;
	public UILabel nameLabel;
	public UILabel description;
	public AzureNGUIAnimation lightAnim;
	public UISprite skillIcon;
	public GameObject upArrow;
	public GameObject downArrow;
	public Collider[] buttons;
	public AzureTweener[] tweeners;
	public UIWidget[] alphaSprites;
	public ParticleSystem particle;
	public UIWidget screenOverlay;

	/// <summary>
	/// Set by HandlePressed; true after NO, which makes AnimateResult return at once, so no roll
	/// and no save happen.
	/// </summary>
	bool isCanceled = false;
	/// <summary>
	/// Polled every frame by WaitButtonPress and set by HandlePressed.
	/// </summary>
	bool isClicked = false;
	/// <summary>
	/// Keeps HandlePressed from being subscribed twice and lets DeactivateButton unsubscribe only
	/// when it is subscribed.
	/// </summary>
	bool isButtonRegistered = false;
	int result;
	/// <summary>
	/// Hero chosen in Show; every skill change in AnimateResult applies to this hero.
	/// </summary>
	int heroID;
	int skillID;
	string heroName;
	WorldController world;

	void Start()
	{
		world = WorldController.Instance;
	}

	void OnDestroy()
	{
		// Removes the handler from the class-level Pressed event so the destroyed component stops
		// receiving presses.
		DeactivateButton();
	}
	
	// To override
	public override bool CanBeTriggered()
	{
		// True when either hero of player 0 has at least one skill not yet maxed; Show relies on
		// this to find a hero.
		Ruler player = WorldController.Instance.GetRuler(0);
		bool hero1_skill_1 = !player.IsSkill1Maxed(player.Hero1ID);
		bool hero1_skill_2 = !player.IsSkill2Maxed(player.Hero1ID);
		bool hero2_skill_1 = !player.IsSkill1Maxed(player.Hero2ID);
		bool hero2_skill_2 = !player.IsSkill2Maxed(player.Hero2ID);
		return (hero1_skill_1 || hero1_skill_2 || hero2_skill_1 || hero2_skill_2);
	}

	public override Coroutine Trigger()
	{
		return StartCoroutine(TriggerFlow());
	}

	IEnumerator TriggerFlow()
	{
		yield return StartCoroutine(Show());
		yield return StartCoroutine(WaitButtonPress());
		yield return StartCoroutine(AnimateResult());
		yield return StartCoroutine(Hide());
	}

	IEnumerator Show()
	{
		Ruler player = WorldController.Instance.GetRuler(0);

		skillIcon.gameObject.SetActive(false);
		bool hero1_skill_1 = !player.IsSkill1Maxed(player.Hero1ID);
		bool hero1_skill_2 = !player.IsSkill2Maxed(player.Hero1ID);
		bool hero1 = (hero1_skill_1 || hero1_skill_2);
		bool hero2_skill_1 = !player.IsSkill1Maxed(player.Hero2ID);
		bool hero2_skill_2 = !player.IsSkill2Maxed(player.Hero2ID);
		bool hero2 = (hero2_skill_1 || hero2_skill_2);

		// Choose the hero that won't reach max level by that
		if(hero1 && hero2)
		{
			heroID = AzureRNG.FlipCoin() ? player.Hero1ID : player.Hero2ID;
		}
		else
		{
			// Only one hero qualifies here. When hero1 is false this takes Hero2 without checking
			// it, so CanBeTriggered must have returned true first.
			heroID = hero1 ? player.Hero1ID : player.Hero2ID;
		}

		heroName = ZenvonixData.UnitDictionary[heroID].Name;
		nameLabel.text = heroName.ToUpper();
		sprite.sprite2D = ZenvonixData.Get2DIllustration(heroName);
		// Unloads assets nothing references any more, such as an illustration replaced by the
		// assignment above.
		Resources.UnloadUnusedAssets();

		description.text = "Leprechaun gave me a mysterious potion. Should I drink it?";

		for(int i = 0; i < tweeners.Length; i++)
		{
			// Every tweener is reset before the panel is shown so each Tween starts from its
			// initial state.
			tweeners[i].Reset();
		}

		panel.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX("SFX_Dialogue");

		for(int i = 0; i < tweeners.Length; i++)
		{
			tweeners[i].Tween();
		}

		// Only sprites
		StartCoroutine(FadeAlphaWidgets(false, 0.001f));

		float t = 0f;
		// The panel fade is timed by the first tweener, so tweeners must not be empty; clamping t
		// makes the last frame set alpha to exactly 1.
		float dur = tweeners[0].Duration;
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = t / dur;
			yield return null;
		}

		lightAnim.gameObject.SetActive(true);
		// Cleared after the panel is shown so a click left from an earlier run cannot end
		// WaitButtonPress at once.
		isClicked = false;
		yield break;
	}

	IEnumerator WaitButtonPress()
	{
		ActivateButton();
		while(!isClicked)
			yield return null;
		DeactivateButton();
	}

	IEnumerator FadeAlphaWidgets(bool fade, float dur)
	{
		float t = 0f;
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			// fade true ramps alpha from 1 to 0 and false from 0 to 1; with the 0.001 s used in
			// Show, the first frame already clamps t and sets alpha to 1.
			float a = fade ? 1f - (t / dur) : (t / dur);
			for(int i = 0; i < alphaSprites.Length; i++)
			{
				alphaSprites[i].alpha = a;
			}
			yield return null;
		}
	}

	void ShowSkillIcon(bool up, int id)
	{
		skillIcon.gameObject.SetActive(true);
		skillIcon.spriteName = ZenvonixData.SkillDictionary[id].Name;
		upArrow.SetActive(up);
		downArrow.SetActive(!up);
	}

	IEnumerator AnimateResult()
	{
		if(isCanceled) yield break;

		AzureSoundManager2D.PlaySFX("Potion");
		AzureSoundManager2D.PlaySFX("Heal");
		particle.Play();
		yield return StartCoroutine(FadeAlphaWidgets(true, 0.25f));
		lightAnim.gameObject.SetActive(false);

		// Wait until particle stops
		while(particle.isPlaying)
			yield return null;

		// Show screen flash
		yield return StartCoroutine(FlashScreen(true, 0.25f));

		Ruler player = WorldController.Instance.GetRuler(0);

		// The int overload excludes the upper bound, so result is 0 to 3. 0 falls to default
		// (nothing), 1 or 2 upgrade and 3 downgrade, which gives an upgrade one time in two.
		result = Random.Range(0, 4);
		switch(result)
		{
		default:	// Nothing
			{
				description.text = "Hmm... I don't feel any changes.\n(Nothing happened...)";
				AzureSoundManager2D.PlaySFX("SFX_Assign");
			}
			break;
		case 1:
		case 2:		// Skill upgrade
			{
				// At least one of these is true because Show chose a hero with an unmaxed skill.
				// When both are open, a coin flip decides; otherwise the open one is used.
				// Example: skill 1 maxed and skill 2 open gives skill1 false, so skill 2 is
				// upgraded.
				bool hero_skill_1 = !player.IsSkill1Maxed(heroID);
				bool hero_skill_2 = !player.IsSkill2Maxed(heroID);
				bool skill1 = true;

				if(hero_skill_1 && hero_skill_2)
				{
					skill1 = AzureRNG.FlipCoin();
				}
				else if(hero_skill_1)
				{
					skill1 = true;
				}
				else
				{
					skill1 = false;
				}

				if(skill1)
				{
					player.UpgradeSkill1(heroID);
					skillID = ZenvonixData.UnitDictionary[heroID].Skill1;
					description.text = "I feel stronger!\n[00FB10](" + heroName + "'s skill has increased.)";
					ShowSkillIcon(true, skillID);
				}
				else
				{
					player.UpgradeSkill2(heroID);
					skillID = ZenvonixData.UnitDictionary[heroID].Skill2;
					description.text = "I feel great!\n[00FB10](" + heroName + "'s skill has increased.)";
					ShowSkillIcon(true, skillID);
				}

				AzureSoundManager2D.PlaySFX("StatsUp");
			}
			break;
		case 3:		// Skill downgrade
			{
				// The downgrade picks a skill without checking its level. The bool returned by the
				// ruler chooses between the decrease text with its icon and a nothing-happened
				// text.
				bool s1 = AzureRNG.FlipCoin();
				if(s1)
				{
					bool success = player.DowngradeSkill1(heroID);
					description.text = success ? "I'm feeling weak...\n[FB1000](" + heroName + "'s skill has decreased.)" : "I think I'm gonna puke rainbow.\n(Nothing happened...)";
					if(success)
					{
						AzureSoundManager2D.PlaySFX("StatsDown");
						skillID = ZenvonixData.UnitDictionary[heroID].Skill1;
						ShowSkillIcon(false, skillID);
					}
				}
				else
				{
					bool success = player.DowngradeSkill2(heroID);
					description.text = success ? "Suddenly, I can't remember some things...\n[FB1000](" + heroName + "'s skill has decreased.)" : "It tasted like a plain water.\n(Nothing happened...)";
					if(success)
					{
						AzureSoundManager2D.PlaySFX("StatsDown");
						skillID = ZenvonixData.UnitDictionary[heroID].Skill2;
						ShowSkillIcon(false, skillID);
					}
				}
			}
			break;
		}

		// Save regardless of useless dialogue above
		world.SaveWorld();
		// The overlay raised before the roll fades back out to reveal the new text and icon.
		yield return StartCoroutine(FlashScreen(false, 0.25f));

		// Wait a tap
		bool isTapped = false;
		// Waits for a press and then a release. A release with no press seen in this loop, such as
		// one left from earlier input, is ignored.
		while(true)
		{
			if(Input.GetMouseButtonDown(0))
			{
				isTapped = true;
			}
			else if(Input.GetMouseButtonUp(0) && isTapped)
			{
				break;
			}
			yield return null;
		}
		AzureSoundManager2D.PlaySFX("SFX_Assign");
	}

	IEnumerator Hide()
	{
		for(int i = 0; i < tweeners.Length; i++)
		{
			tweeners[i].TweenBack();
		}
		AzureSoundManager2D.PlaySFX("SFX_DialogueClose");

		float t = 0f;
		float dur = tweeners[0].Duration;
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = 1f - (t / dur);
			yield return null;
		}

		// The panel fade is timed by the first tweener, but deactivation waits until the last
		// tweener stops tweening.
		while(tweeners[tweeners.Length - 1].IsTweening)
			yield return null;
		
		panel.gameObject.SetActive(false);
		yield break;
	}

	IEnumerator FlashScreen(bool on, float dur)
	{
		float t = 0f;
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			// on true raises the overlay alpha from 0 to 1 and false lowers it from 1 to 0; 0.25 s
			// at 60 frames per second takes about 15 frames.
			screenOverlay.alpha = on ? (t / dur) : 1f - (t / dur);
			yield return null;
		}
	}

	void HandlePressed(RandomEventButton.ACTION action)
	{
		switch(action)
		{
		case RandomEventButton.ACTION.YES:
			isCanceled = false;
			break;
		case RandomEventButton.ACTION.NO:
			isCanceled = true;
			break;
		}
		// Set for any action, so an action other than YES or NO also ends the wait and leaves
		// isCanceled at its previous value.
		isClicked = true;
	}
	
	void ActivateButton()
	{
		if(!isButtonRegistered)
		{
			RandomEventButton.Pressed += HandlePressed;
			isButtonRegistered = true;
			
			// Colliders are enabled only while the handler is subscribed, so the buttons respond
			// only during WaitButtonPress.
			for(int i = 0; i < buttons.Length; i++)
			{
				buttons[i].enabled = true;
			}
		}
	}
	
	void DeactivateButton()
	{
		if(isButtonRegistered)
		{
			RandomEventButton.Pressed -= HandlePressed;
			isButtonRegistered = false;
			
			for(int i = 0; i < buttons.Length; i++)
			{
				buttons[i].enabled = false;
			}
		}
	}
}
