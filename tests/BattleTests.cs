using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using STATE = InGameInputController.STATE;

/// <summary>The battle in scene BattleSimulator as the host builds it from Communicator, and the rules it rests on.</summary>
public class BattleTests : GameTest
{
	static InGameInputController Battle => InGameInputController.Instance;
	static InGameCharacter Ally(int slot) => Battle.allies[slot];
	static InGameCharacter Enemy(int slot) => Battle.enemies[slot];
	STATE state;

	/// <summary>Boots (game data and save), then sets Communicator as the world map does for a campaign battle: the
	/// player attacks a level-1 gold fortress with five level-5 units (knight, archer, mage, thief, brawler in the
	/// reserve) against four level-3 ones, with two health potions.</summary>
	void Setup(bool tutorialDone = true)
	{
		Console.Start();
		if (tutorialDone) Data.FinishTutorial();
		Communicator.Mode = Communicator.GameMode.Campaign;
		(Communicator.FortressType, Communicator.FortressLevel, Communicator.IsAttacking) = (FORTRESS_TYPE.GOLD, 1, true);
		(Communicator.FortressIndex, Communicator.FortressIndexAttacker, Communicator.CurrentWeather, Communicator.CurrentRegion) = (2, 1, 0, 1);
		Communicator.SetAllyHeroPair(new HeroPair(), new HeroPair());
		Communicator.SetEnemyHeroPair(new HeroPair(), new HeroPair());
		Communicator.Items = new Dictionary<int, int> { { 1, 2 } };
		Communicator.Allies = new[] { 1, 2, 3, 4, 5, 0 }.Select(id => id > 0 ? new Character(id, 5) : null).ToList();
		Communicator.Enemies = new[] { 1, 2, 3, 4, 0, 0 }.Select(id => id > 0 ? new Character(id, 3) : null).ToList();
	}

	/// <summary>Loads BattleSimulator and runs it to the player's first turn.</summary>
	void Load()
	{
		Engine.LoadScene("BattleSimulator");
		Join();
	}

	/// <summary>Follows the battle's state from its start to the player's first turn.</summary>
	void Join()
	{
		state = STATE.BATTLE;
		Battle.StateChanged += s => state = s;
		WaitIdle();
	}

	void StartBattle()
	{
		Setup();
		Load();
	}

	void WaitIdle(float seconds = 60) =>
		Assert.True(Engine.RunUntil(() => state == STATE.NONE || state == STATE.RESULT, seconds), "state " + state + "\n" + Output);

	/// <summary>A touch on the unit (Ally0..5, Enemy0..5 by slot) where it stands.</summary>
	void Tap(InGameCharacter unit) => Run("tap InGameCharacter name=" + unit.name);

	/// <summary>A drag across half the screen: rightward views the player's side, leftward the enemy's.</summary>
	void Swipe(bool right) => Run(right ? "drag 320 360 960 360" : "drag 960 360 320 360");

	void Attack(InGameCharacter attacker, InGameCharacter target)
	{
		Tap(attacker);
		Run("click ButtonAttack");
		Tap(target);
		WaitIdle();
	}

	/// <summary>After the wait, clicks the sub-menu's skip, inventory and retreat, and counts those refused.</summary>
	int SubMenuRefused(string wait) => Refused(wait, "click ButtonSkip", "click ButtonShowInventory", "click ConfirmRetreatButton action=SHOW");

	static BattleResultController Result => Object.FindObjectOfType<BattleResultController>();

	static StatusBarContoller Status => Object.FindObjectOfType<StatusBarContoller>();

	/// <summary>The status bar's unit name; the battle prints its words in capitals with a few small letters (HolyEmpireHelper).</summary>
	static string StatusName => Status.charName.text.ToUpperInvariant();

	// ---- the jobs ----

	[Fact]
	public void ACampaignBattleSetsUpBothSidesWithEquipmentRankBonusAndHandicap()
	{
		Setup();
		Data.SaveLastStage(ZenvonixConstants.STAGES.STAGE1);
		Data.SaveEXP(50);
		Communicator.Allies[0] = new Character(9, 1);
		Communicator.SetAllyHeroPair(new HeroPair(9, 1, 0), new HeroPair());
		Load();

		Assert.Equal(new[] { 9, 2, 3, 4, 5 }, Battle.allies.Where(a => a.IsExist).Select(a => a.BaseChar.ID));
		Assert.Equal(new[] { 1, 2, 3, 4 }, Battle.enemies.Where(e => e.IsExist).Select(e => e.BaseChar.ID));
		Assert.False(Ally(5).IsExist || Enemy(4).IsExist);
		Assert.Equal(BattlePosition.RANGE.RESERVE, Ally(4).Position.range);
		// The hero carries its Wooden Sword (+3) and the rank Private gives +1 damage, +10 HP.
		var hero = new Character(9, 1);
		Assert.Equal(1, Ally(0).EquipmentID);
		Assert.Equal((int)hero.Damage + 3 + 1, Ally(0).TotalDamage);
		Assert.Equal((int)hero.MaxHealth + 10, Ally(0).MaxHealth);
		// The rival's army has the stage's handicap (70% health); enemies get no rank bonus.
		var knight = new Character(1, 3);
		Assert.Equal((int)(knight.MaxHealth * 0.7f), Enemy(0).MaxHealth);
		Assert.Equal((int)(knight.Damage * 0.7f), Enemy(0).TotalDamage);
		Assert.Equal("5", Object.FindObjectOfType<ButtonShowInventory>().usesLeft.text);
		// Both halves of the region's battlefield are loaded.
		Assert.Equal(2, Object.FindObjectsOfType<BackgroundLoader>().Count(b => b.GetComponent<SpriteRenderer>()?.sprite != null));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(Communicator.GameMode.Dungeon)]
	[InlineData(Communicator.GameMode.PVP)]
	public void DungeonAndPVPBattlesSetUpTheirOwnSides(Communicator.GameMode mode)
	{
		Setup();
		Communicator.Mode = mode;
		(Communicator.PlayerTeam, Communicator.RivalTeam, Communicator.RivalBonus) = ("1:0|2:0|3:0|4:0", "5:0|6:0|7:0|8:1", "HP:0|DMG:0|EVA:0|ACC:0");
		Communicator.Enemies = new Character[6].ToList();
		Load();

		if (mode == Communicator.GameMode.PVP)
		{
			Assert.Equal(new[] { 5, 6, 7, 8 }, Battle.enemies.Where(e => e.IsExist).Select(e => e.BaseChar.ID));
			Assert.Equal(1, Enemy(3).EquipmentID);
			Assert.All(Battle.allies.Where(a => a.IsExist), a => Assert.Equal(5, a.BaseChar.Level));
		}
		else
		{
			Assert.Equal(4, Battle.enemies.Count(e => e.IsExist));
			Assert.Equal(1, DungeonController.Wave);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TappingAUnitSelectsItAndShowsItsStatus()
	{
		StartBattle();
		Tap(Ally(0));
		Assert.Equal(STATE.ACTION, state);
		Assert.Same(Ally(0), Battle.SelectedCharacter);
		Assert.Equal("KNIGHT", StatusName);
		Assert.Equal(Ally(0).TotalDamage.ToString(), Status.damage.text);
		Assert.Contains("  panel.charName: " + Status.charName.text, Printed("show"));

		Tap(Enemy(1));
		Assert.Equal(STATE.NONE, state);
		Assert.Same(Enemy(1), Battle.SelectedCharacter);
		Assert.Equal("ARCHER", StatusName);
		var detail = Object.FindObjectOfType<DetailedStatusController>();
		Assert.Equal((Enemy(1).Accuracy + "%", Enemy(1).Health + "/" + Enemy(1).MaxHealth, Enemy(1).AP + "/" + Enemy(1).MaxAP),
			(detail.acc.text, detail.hp.text, detail.ap.text));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnAttackCostsTwoAPAndHitsAStunnedEnemyForSure()
	{
		Setup();
		Communicator.Allies[4] = new Character(2, 5);
		Load();
		// An archer in the reserve, selected after the knight, only shows its status: it does not attack.
		int foe = Enemy(1).Health, reserveAP = Ally(4).AP;
		Tap(Ally(0));
		Tap(Ally(4));
		Run("click ButtonAttack");
		Tap(Enemy(1));
		Assert.Equal((foe, reserveAP), (Enemy(1).Health, Ally(4).AP));
		int ap = Ally(0).AP, hp = Enemy(0).Health;
		Enemy(0).ApplyStun(1);
		Attack(Ally(0), Enemy(0));

		Assert.Equal(ap - 2, Ally(0).AP);
		// Level-1 gold fortress: the defender takes 5% less.
		int normal = (int)(Ally(0).TotalDamage * 0.95f);
		int crit = (int)(normal + normal * Ally(0).TotalCriticalDamage);
		Assert.Contains(hp - Enemy(0).Health, new[] { normal, crit });
		Assert.Equal(Enemy(0).Health, Enemy(0).HealthBar.CurrentShownHP);
		Assert.Equal(STATE.NONE, state);
		Assert.Empty(Engine.Errors);
		// A unit whose AP runs short while it is selected is refused the next attack.
		Tap(Ally(0));
		Ally(0).ReduceAP(Ally(0).AP - 1);
		hp = Enemy(0).Health;
		Tap(Ally(0));
		Run("click ButtonAttack");
		Tap(Enemy(0));
		Assert.Equal((hp, 1), (Enemy(0).Health, Ally(0).AP));
		// At 2 AP: the attack, then ButtonAttack again while the action panel tweens away, and a tap: nothing more is played.
		Ally(0).RecoverAP(1, false);
		Tap(Ally(0));
		Run("click ButtonAttack");
		Tap(Enemy(0));
		hp = Enemy(0).Health;
		Run("click ButtonAttack");
		Tap(Enemy(0));
		WaitIdle();
		Assert.Equal((hp, 0), (Enemy(0).Health, Ally(0).AP));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASkillIsAimedWithItsButtonAndPaysItsAPCost()
	{
		Setup();
		Communicator.Allies[4] = new Character(2, 5);
		Load();
		// The mage's Heal on the wounded knight.
		Ally(0).ReduceHealth(200);
		int ap = Ally(2).AP, hp = Ally(0).Health;
		Tap(Ally(2));
		Assert.Contains("does not take the click", Printed("click ButtonCloseSkill")); // in the skill's description, closed
		Run("click ButtonSkill skillIndex=0", "wait 1", "click ButtonCloseSkill");
		Assert.Equal(STATE.ACTION, state); // back to the action menu, nothing cast
		Run("wait 1", "click ButtonSkill skillIndex=0");
		Assert.Equal(STATE.TARGETING_SKILL, state);
		Assert.Equal("Heal", Battle.SelectedSkill.Name);
		Tap(Ally(0));
		WaitIdle();

		// Heal restores a share of the mage's damage (250% at skill level 1).
		Assert.Equal(ap - Battle.SelectedSkill.APCost, Ally(2).AP);
		Assert.Equal(hp + (int)(2.5f * Ally(2).TotalDamage), Ally(0).Health);
		// An archer in the reserve only shows its status: its skill strikes no one.
		(hp, ap) = (Enemy(1).Health, Ally(4).AP);
		Tap(Ally(4));
		Run("click ButtonSkill skillIndex=0");
		Tap(Enemy(1));
		Assert.Equal((hp, ap), (Enemy(1).Health, Ally(4).AP));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnItemHealsAnAllyAndCountsAgainstTheBattlesCap()
	{
		StartBattle();
		Ally(1).ReduceHealth(150);
		int hp = Ally(1).Health;
		Run("click ButtonShowInventory", "wait 1");
		Assert.Equal(STATE.INVENTORY, state);
		Run("click InGameItemElement ID=1", "wait 1", "click ButtonInGameItemDescriptionClose", "wait 1");
		Assert.Equal(STATE.INVENTORY, state); // the item is put back, the inventory shown again
		Run("click InGameItemElement ID=1");
		Assert.Equal(STATE.TARGETING_ITEM, state);
		Tap(Ally(1));
		WaitIdle();
		Run("wait 1"); // the sub-menu with the item button slides back in

		Assert.Equal(hp + 100, Ally(1).Health);
		Assert.Equal(1, Communicator.Items[1]);
		Assert.Contains("usesLeft: 4", Output.ToString());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SkippingRunsTheUpkeepAndTheEnemysTurn()
	{
		Setup();
		Engine.LoadScene("BattleSimulator");
		// During the opening banner the sub-menu is away: no skip, no items, no retreat.
		Assert.Equal(3, SubMenuRefused("wait 0.1"));
		Join();
		// The brawler in the reserve is out of the enemy's reach.
		Ally(4).ApplyPoison(2);
		Ally(0).ReduceAP(6);
		int hp = Ally(4).Health, ap = Ally(0).AP;
		int enemyAP = Battle.enemies.Where(e => e.IsExist).Sum(e => e.AP);
		Run("wait 1", "click ButtonSkip");
		Assert.Equal(STATE.BATTLE, state);
		// In the enemy's turn the sub-menu is away: no second skip, no items, no retreat.
		Assert.Equal(3, SubMenuRefused("wait 0.3"));
		WaitIdle(120);

		Assert.Equal(STATE.NONE, state);
		Assert.Equal(Math.Min(Ally(0).MaxAP, ap + Ally(0).APRegen), Ally(0).AP);
		Assert.InRange(hp - Ally(4).Health, 15, 30);
		Assert.Equal(1, Ally(4).PoisonDuration);
		// The enemies spent AP on their moves.
		Assert.True(Battle.enemies.Where(e => e.IsExist).Sum(e => e.AP) < enemyAP);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OrganizingSwapsTwoUnitsAndTakesTheTurn()
	{
		StartBattle();
		Swipe(true);
		Assert.Equal(STATE.VIEW, state);
		Run("wait 1", "click OrganizeButton action=SHOW_OR_END", "wait 1", "click OrganizeButton action=START_ORGANIZE", "wait 1");
		Assert.Equal(STATE.ORGANIZE, state);
		Tap(Ally(0));
		Tap(Ally(4));
		Assert.Equal(BattlePosition.RANGE.RESERVE, Ally(0).Position.range);
		Assert.Equal(BattlePosition.RANGE.FRONT, Ally(4).Position.range);
		Run("click OrganizeButton action=SHOW_OR_END");
		Assert.Equal(STATE.BATTLE, state);
		WaitIdle(120);
		Assert.Equal(STATE.NONE, state);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SwipingViewsTheEnemySideAndBack()
	{
		StartBattle();
		Swipe(false);
		Assert.Equal(STATE.VIEW_ENEMY, state);
		Run("wait 1");
		Assert.True(Battle.mainCam.transform.position.x > 0);
		Tap(Enemy(2));
		Assert.Same(Enemy(2), Battle.SelectedCharacter);
		Assert.Equal("MAGE", StatusName);
		Swipe(true);
		Run("wait 1");
		Assert.Equal(STATE.NONE, state);
		Assert.Equal(0, Battle.mainCam.transform.position.x, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RetreatingLosesTheBattleButTheUnitsSurvive()
	{
		StartBattle();
		// With a fallen enemy the retreat has a reward to show.
		Enemy(3).ReduceHealth(Enemy(3).Health);
		int retreats = 0;
		Action counted = () => retreats++;
		ConfirmRetreatController.Retreated += counted;
		// A second press after the window has hidden, while the allies dash away, retreats no more.
		Run("click ConfirmRetreatButton action=SHOW", "wait 1", "click ConfirmRetreatButton action=RETREAT", "wait 1", "click ConfirmRetreatButton action=RETREAT");
		ConfirmRetreatController.Retreated -= counted;
		Assert.Equal(1, retreats);
		Assert.True(Engine.RunUntil(() => Result.title.text != "", 20));

		Assert.Equal(STATE.RESULT, state);
		var result = Data.LoadBattleResult();
		Assert.False(result.isAttackerWin);
		Assert.True(result.isAttackerRetreated);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, result.survivorAttacker.Where(c => c != null).Select(c => c.ID));
		Assert.Equal("DEFEAT", Result.title.text);
		// A quarter of the thief's cost (40 gold); a retreat gets no fortress reward and no crown.
		var reward = Data.LoadBattleRewardAttacker();
		Assert.Equal((10, 0, 0), (reward.ResourceReward.gold, reward.ResourceReward.stone, reward.Crown));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(FORTRESS_TYPE.CAPITAL, false)]
	[InlineData(FORTRESS_TYPE.STONE, true)]
	public void ADefenderMayRetreatButNotFromItsCapital(FORTRESS_TYPE type, bool canRetreat)
	{
		Setup();
		(Communicator.IsAttacking, Communicator.FortressType) = (false, type);
		Load();
		// Holding the button tells why it is blocked.
		Assert.Equal(!canRetreat, Printed("press ConfirmRetreatButton action=SHOW").ToUpperInvariant().Contains("YOU MUST DEFEND YOUR CAPITAL"));
		Run("click ConfirmRetreatButton action=SHOW", "wait 1");
		Assert.Equal(canRetreat, Object.FindObjectOfType<ConfirmRetreatController>().ConfirmRetreatWindow.activeSelf);
		if (canRetreat)
		{
			Run("click ConfirmRetreatButton action=RETREAT", "wait 3");
			Assert.Equal(STATE.RESULT, state);
			Assert.True(Data.LoadBattleResult().isDefenderRetreated);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LosingShowsTheDefeatWithTheLosersReward()
	{
		Setup();
		Communicator.Allies = new List<Character> { new Character(2, 1), null, null, null, null, null };
		Load();
		Ally(0).ReduceHealth(Ally(0).Health - 1);
		Ally(0).ApplyPoison(1);
		Run("click ButtonSkip");
		Assert.True(Engine.RunUntil(() => Result.title.text != "", 30), Output.ToString());

		Assert.Equal("DEFEAT", Result.title.text);
		var result = Data.LoadBattleResult();
		Assert.False(result.isAttackerWin);
		Assert.Equal(4, result.survivorDefender.Count(c => c != null));
		var reward = Data.LoadBattleRewardAttacker();
		// The dead archer pays half its cost (40 stone); a loss gets one crown.
		Assert.Equal((0, 20, 1), (reward.ResourceReward.gold, reward.ResourceReward.stone, reward.Crown));
		Assert.Equal("20", Result.stone.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBattleTutorialTeachesSwipesAttackAndSkill()
	{
		Setup(tutorialDone: false);
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 53);
		Load();
		Assert.Equal(53, Progress());
		Swipe(true);
		Assert.Equal(STATE.VIEW, state);
		Run("wait 1");
		Swipe(false);
		Assert.Equal(STATE.NONE, state);
		// The enemy's scripted move, then the steps that pass through; the saved progress is the step after the last one done.
		Assert.True(Engine.RunUntil(() => Progress() == 60, 30), "progress " + Progress());
		Run("wait 1");
		Tap(Ally(0));
		Assert.Equal(STATE.ACTION, state);
		Run("click ButtonAttack", "wait 1");
		Assert.Equal(63, Progress());
		Tap(Enemy(0));
		Assert.True(Engine.RunUntil(() => Progress() == 64 && state == STATE.NONE, 30), "progress " + Progress());
		Run("wait 1");
		Tap(Ally(0));
		Run("click ButtonSkill skillIndex=0", "wait 1");
		Assert.Equal(66, Progress());
		Tap(Enemy(0));
		Assert.Equal(67, Progress());
		WaitIdle();
		Assert.Empty(Engine.Errors);
	}

	// ---- the round trip with the world map (WorldMap1 as the host builds it) ----


	/// <summary>From the battle's first turn: the player's first unit on the field strikes a foe in its reach (skipping
	/// turns while out of AP) until the battle is won; every other foe has fallen and that one is down to 1 HP.</summary>
	void WinBattle()
	{
		var striker = Battle.allies.First(a => a.IsExist && !a.IsDead && a.Range != 2);
		var last = striker.GetValidAttackTarget()[0];
		foreach (var e in Battle.enemies.Where(e => e.IsExist && e != last)) e.ReduceHealth(e.Health);
		last.ReduceHealth(last.Health - 1);
		for (int i = 0; i < 20 && state != STATE.RESULT; i++)
		{
			if (striker.CanAttack()) Attack(striker, last);
			else { Run("click ButtonSkip"); WaitIdle(120); }
		}
		Assert.True(Engine.RunUntil(() => Result.title.text == "VICTORY" && !Result.IsAnimating, 30), Output.ToString());
	}

	[Fact]
	public void AnInvasionIsFoughtAndItsResultAppliedOnTheMap()
	{
		StartWorld(ZenvonixConstants.STAGES.STAGE4);
		var player = World.GetRuler(0);
		var (from, target) = player.Forts.SelectMany(f => f.neighbors.Where(n => n.Owner == 0 && !n.IsEmpty).Select(n => (f, n))).First();
		player.AddNewUnit(1);
		int crowns = player.Crown;
		Run("tap Fortress name=" + from.name, "wait 1", "click InvadeButton action=INVADE_ON", "tap Fortress name=" + target.name,
			"wait 1", "click AssignUnitButton action=ASSIGN_ATTACKER", "wait 1", "click SelectUnitButton", "click ArrangeAttackButton");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "BattleSimulator", 30), Output.ToString());
		Join();
		Assert.Equal(1, Ally(0).BaseChar.ID);
		WinBattle();
		var reward = Data.LoadBattleRewardAttacker();
		Assert.Equal((reward.ResourceReward.gold.ToString(), reward.Crown.ToString()), (Result.gold.text, Result.crown.text));
		Run("click BattleResultButton");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "WorldMap1" && World.IsLoaded && World.EnableInput && Data.LoadBattleResult() == null, 60), Output.ToString());

		var fort = World.GetFortresses()[Communicator.FortressIndex];
		Assert.Equal(1, fort.Owner);
		Assert.Equal(1, fort.Units[0].ID);
		Assert.Equal(crowns + reward.Crown, World.GetRuler(0).Crown);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ARivalsInvasionOfTheCapitalIsDefendedWithoutRetreat()
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 100);
		StartWorld(ZenvonixConstants.STAGES.TUTORIAL, tutorialDone: false);
		int crowns = World.GetRuler(0).Crown;
		Run("click BottomPanelButton", "wait 1", "click ConfirmShowButton", "click ConfirmButton");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "BattleSimulator", 60), Output.ToString());
		Assert.False(Communicator.IsAttacking);
		var capital = Communicator.FortressIndex;

		Join();
		Run("click ConfirmRetreatButton action=SHOW", "wait 1");
		Assert.False(Object.FindObjectOfType<ConfirmRetreatController>().ConfirmRetreatWindow.activeSelf);
		WinBattle();
		Assert.False(Data.LoadBattleResult().isAttackerWin);
		var reward = Data.LoadBattleRewardDefender();
		Assert.Empty(Engine.Errors);
		Run("click BattleResultButton");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "WorldMap1" && World.IsLoaded && Data.LoadBattleResult() == null, 60), Output.ToString());

		Assert.Equal(1, World.GetFortresses()[capital].Owner);
		Assert.Equal(crowns + reward.Crown, World.GetRuler(0).Crown);
		// Loaded in the rival's turn, the guild still lists the player's heroes.
		Assert.Equal(World.GetRuler(0).Hero1ID, Object.FindObjectOfType<UnitMenuController>().UnitHeroes[0].UnitID);
		Assert.Empty(Engine.Errors);
	}

	// ---- the rules ----

	[Fact]
	public void HitChanceIsAccuracyMinusEvasionAndAStunnedUnitIsAlwaysHit()
	{
		StartBattle();
		var (a, e) = (Ally(0), Enemy(0));
		float chance = a.TotalAccuracy - e.TotalEvasion;
		Assert.Equal(chance, a.ApproxHit(e));
		e.ApplyBuff(new Buff { buffName = "Moonlight Walk", eva = 20, duration = 3 });
		Assert.Equal(chance - 20, a.ApproxHit(e));
		int hits = 0;
		for (int i = 0; i < 200; i++)
		{
			a.RecoverAP(2, false);
			e.RecoverHealth(999);
			if (a.Attack(e).IsHit) hits++;
		}
		Assert.InRange(hits / 2f, chance - 20 - 10, chance - 20 + 10);
		e.ApplyStun(1);
		Assert.Equal(200, a.ApproxHit(e));
	}

	[Fact]
	public void DamageTakesShieldAndFortressCritsAddCriticalDamageAndVengeanceStrikesBack()
	{
		StartBattle();
		var (a, e) = (Ally(0), Enemy(0));
		e.ApplyStun(9);
		a.ApplyBuff(new Buff { buffName = "never", cr = -1000, duration = 9 });
		// The enemy defends a level-1 gold fortress: 5% less.
		var r = a.Attack(e);
		Assert.True(r.IsHit && !r.IsCritical);
		Assert.Equal((int)(a.TotalDamage * ((100f - 5) / 100f)), r.Damage);
		e.ApplyBuff(new Buff { buffName = "Arcane Shield", shield = 30, duration = 2 });
		Assert.Equal((int)(a.TotalDamage * ((100f - 30 - 5) / 100f)), a.Attack(e).Damage);

		var thief = Ally(3);
		thief.ApplyBuff(new Buff { buffName = "always", cr = 1000, duration = 9 });
		r = thief.Attack(e);
		float d = thief.TotalDamage * ((100f - 30 - 5) / 100f);
		Assert.True(r.IsCritical);
		Assert.Equal((int)(d + d * thief.TotalCriticalDamage), r.Damage);

		// Only the first shield counts; nothing gets through a full one but 1 point. Vengeance hits the attacker back on a hit.
		e.ApplyBuff(new Buff { buffName = "Wall", shield = 100, duration = 2 });
		Assert.Equal(30, e.GetShield());
		var archer = Enemy(1);
		archer.ApplyStun(1);
		archer.ApplyBuff(new Buff { buffName = "Wall", shield = 100, duration = 2 });
		archer.ApplyBuff(new Buff { buffName = "Vengeance", counter = 25, duration = 2 });
		int hp = a.Health;
		r = a.Attack(archer);
		Assert.Equal((1, 25, hp - 25), (r.Damage, r.SelfDamage, a.Health));

		// The attackers get no fortress reduction; two AP an attack, none without them.
		Ally(1).ApplyStun(1);
		archer.ApplyBuff(new Buff { buffName = "never", cr = -1000, duration = 9 });
		Assert.Equal(archer.TotalDamage, archer.Attack(Ally(1)).Damage);
		archer.ReduceAP(archer.AP - 1);
		Assert.False(archer.CanAttack());
		Assert.Null(archer.Attack(Ally(1)));
		Assert.Equal(1, archer.AP);
	}

	/// <summary>A skill of one level (the units' skills are at level 1) whose effects share one target mode and never miss.</summary>
	static SkillData Skill(int target, params (int id, float value, float value2)[] effects)
	{
		var level = effects.Select(x => new EffectData { ID = x.id, Target = target, Value = x.value, Value2 = x.value2 }).ToArray();
		return new SkillData { Name = "Test", APCost = 3, Effects = new[] { level }, EffectsBack = new[] { level } };
	}

	[Fact]
	public void EachSkillEffectKindDoesItsPart()
	{
		StartBattle();
		var (user, ally, foe) = (Ally(1), Ally(0), Enemy(0));
		ally.ReduceHealth(200);
		ally.ReduceAP(6);
		ally.ApplyPoison(2);
		ally.ApplySilence(2);
		int hp = ally.Health;
		var r = SkillResolver.ResolveEffects(ally, user, Skill(6, (1, 50, 0), (2, 3, 0), (3, 1, 0), (18, 100, 0)), 0);
		Assert.Equal(hp + 50 + user.TotalDamage, ally.Health);
		Assert.Equal(4 + 3, ally.AP);
		Assert.True(!ally.IsPoisoned && ally.IsSilenced);
		SkillResolver.ResolveEffects(ally, user, Skill(6, (3, 999, 0)), 0);
		Assert.False(ally.IsSilenced);

		// Stat buffs gather in one buff named after the skill, for its duration.
		int dmg = ally.TotalDamage;
		float acc = ally.TotalAccuracy, eva = ally.TotalEvasion, cr = ally.TotalCR, cd = ally.TotalCriticalDamage;
		SkillResolver.ResolveEffects(ally, user, Skill(6, (6, 10, 2), (7, 20, 2), (8, 30, 2), (10, 5, 2), (12, 6, 2), (13, 50, 2), (14, 7, 2), (17, 40, 2)), 0);
		Assert.Equal((dmg + 10, acc + 5, eva + 7, cr + 6, cd + 0.5f), (ally.TotalDamage, ally.TotalAccuracy, ally.TotalEvasion, ally.TotalCR, ally.TotalCriticalDamage));
		Assert.Equal((20, 30, 40f), (ally.GetRegenHP(), ally.GetCounter(), ally.GetShield()));
		Assert.True(ally.HasBuff("Test") && ally.HasOffensiveBuff());

		// Damage as a share of the user's, less the fortress's 5%; drain heals the user by what it takes.
		hp = foe.Health;
		r = SkillResolver.ResolveEffects(foe, user, Skill(3, (5, 150, 0)), 0);
		int expected = DamageCalculator.CalculateDamage(user.TotalDamage, 150, true, 5, 0);
		Assert.Equal((expected, hp - expected), (r.Damages[0], foe.Health));
		user.ReduceHealth(100);
		int userHp = user.Health;
		hp = foe.Health;
		SkillResolver.ResolveEffects(foe, user, Skill(3, (15, 100, 0)), 0);
		Assert.Equal(hp - foe.Health, user.Health - userHp);

		// Ailments land by their chance (Value2) for Value turns; AILMENT picks one of the three.
		r = SkillResolver.ResolveEffects(foe, user, Skill(3, (4, 2, 100), (9, 3, 100), (11, 1, 100)), 0);
		Assert.Equal((2, 3, 1), (foe.StunDuration, foe.PoisonDuration, foe.SilenceDuration));
		Assert.True(r.IsAilments);
		Assert.Equal("^gFeaffe6fSTUN\n^gFeaffe6fPOISON\n^gFeaffe6fSILENCE\n", r.Texts[0]);
		var other = Enemy(1);
		SkillResolver.ResolveEffects(other, user, Skill(3, (16, 100, 0)), 0);
		Assert.True(other.IsPoisoned || other.IsSilenced || other.IsStunned);
		SkillResolver.ResolveEffects(Enemy(2), user, Skill(3, (4, 2, 0)), 0);
		Assert.False(Enemy(2).IsStunned);
	}

	[Fact]
	public void EachTargetModeFindsItsTargets()
	{
		StartBattle();
		var user = Ally(1);
		InGameCharacter[] Targets(int mode, InGameCharacter picked) => SkillResolver.ResolveEffects(picked, user, Skill(mode, (1, 1, 0)), 0).Targets;
		Assert.Equal(new[] { user }, Targets(1, user));
		Assert.Equal(new[] { Ally(3) }, Targets(6, Ally(3)));
		Assert.Equal(new[] { Enemy(2) }, Targets(3, Enemy(2)));
		// The reserve is left out of the whole side.
		Assert.Equal(Battle.allies.Take(4), Targets(2, user));
		Assert.Equal(Battle.enemies.Take(4), Targets(4, Enemy(0)));
		// A row runs front to back (slots 0 and 2, or 1 and 3), a column across (0 and 1, or 2 and 3).
		Assert.Equal(new[] { Enemy(1), Enemy(3) }, Targets(5, Enemy(3)));
		Assert.Equal(new[] { Enemy(2), Enemy(3) }, Targets(8, Enemy(3)));
		Enemy(3).ReduceHealth(999);
		Assert.Equal(new[] { Enemy(1) }, Targets(5, Enemy(1)));
		// Three random picks among the living enemies on the field.
		var random = Targets(7, Enemy(0));
		Assert.Equal(3, random.Length);
		Assert.All(random, t => Assert.Contains(t, Battle.enemies.Take(3)));
	}

	[Fact]
	public void BuffsAndAilmentsWearOffTurnByTurn()
	{
		StartBattle();
		var unit = Ally(0);
		int dmg = unit.TotalDamage;
		unit.ApplyBuff(new Buff { buffName = "Lethal Focus", atk = 10, duration = 2 });
		// The same buff again refreshes its duration and does not stack.
		unit.ApplyBuff(new Buff { buffName = "Lethal Focus", atk = 10, duration = 2 });
		Assert.Equal(dmg + 10, unit.TotalDamage);
		Tap(unit);
		unit.ProgressBuff();
		Assert.Equal(dmg + 10, unit.TotalDamage);
		unit.ProgressBuff();
		Assert.Equal(dmg, unit.TotalDamage);
		Assert.False(unit.HasActiveBuff());
		// The expired buff's icon is cleared with its turns left.
		Tap(unit);
		int shown = Output.ToString().Length;
		Run("show");
		Assert.DoesNotContain("buff0.duration", Output.ToString().Substring(shown));

		// A stunned unit neither attacks nor uses skills, a silenced one only attacks; a new ailment keeps the longer duration.
		unit.ApplyStun(2);
		unit.ApplyStun(1);
		Assert.False(unit.CanAttack() || unit.CanUseSkill(unit.Skill1));
		unit.ProgressAilments();
		Assert.True(unit.IsStunned);
		unit.ProgressAilments();
		Assert.True(unit.CanAttack());
		unit.ApplySilence(1);
		Assert.True(unit.CanAttack() && !unit.CanUseSkill(unit.Skill1));

		// Over the player's turn ends: poison strikes (15-30) and wears off, regen heals.
		var brawler = Ally(4);
		brawler.ApplyPoison(1);
		brawler.ApplyBuff(new Buff { buffName = "Dylan Blessing", regenHP = 20, duration = 3 });
		int hp = brawler.Health;
		Run("click ButtonSkip");
		WaitIdle(120);
		Assert.False(brawler.IsPoisoned || unit.IsSilenced);
		Assert.InRange(hp - brawler.Health, 15 - 20, 30 - 20);
	}

	[Fact]
	public void SkillsAndAttacksCostAPAndSomeSkillsHP()
	{
		StartBattle();
		var user = Ally(1);
		int ap = user.AP, hp = user.Health;
		var skill = Skill(3, (5, 100, 0));
		(skill.HPCost, skill.isHPPercentage) = (10, true);
		SkillResolver.ResolveEffects(Enemy(0), user, skill, 0);
		Assert.Equal((ap - 3, hp - hp / 10), (user.AP, user.Health));
		hp = user.Health;
		(skill.HPCost, skill.isHPPercentage) = (25, false);
		SkillResolver.ResolveEffects(Enemy(0), user, skill, 0);
		Assert.Equal(hp - 25, user.Health);
		Assert.True(user.IsHpEnoughToSkill(user.Skill1));

		// A skill the unit cannot pay for is not aimed.
		user.ReduceAP(user.AP - 1);
		Tap(user);
		Run("click ButtonSkill skillIndex=0");
		Assert.Equal(STATE.ACTION, state);
		// AP regenerates at the end of the side's turn, up to its maximum.
		Run("click ButtonSkip");
		WaitIdle(120);
		Assert.Equal(1 + user.APRegen, user.AP);
		user.RegenAP(99);
		Assert.Equal(user.MaxAP, user.AP);
	}

	[Fact]
	public void TheAIPicksTheKillTheHealAndTheItemThatHelps()
	{
		StartBattle();
		// Items: a potion for whoever the strongest hit could kill, the serpent potion for the poisoned, energy for the drained.
		var allies = Battle.allies.Where(a => a.IsExist && a.Range != 2).ToList();
		var enemies = Battle.enemies.Where(e => e.IsExist).ToList();
		var items = ZenvonixData.ItemDictionary;
		Assert.Null(ItemAIScore.CalculateScore(items[1], allies, enemies).Key);
		Ally(2).ReduceHealth(Ally(2).Health - 20);
		Ally(3).ApplyPoison(2);
		Ally(1).ReduceAP(Ally(1).AP);
		Assert.Same(Ally(2), ItemAIScore.CalculateScore(items[1], allies, enemies).Key);
		Assert.Same(Ally(3), ItemAIScore.CalculateScore(items[4], allies, enemies).Key);
		Assert.Same(Ally(1), ItemAIScore.CalculateScore(items[5], allies, enemies).Key);

		// Seen from the enemy's side (a campaign past stage 4 plays its best): the mage it can kill is the one to strike.
		var ai = new ZenvonixBattleAI(Battle.enemyPositions, Battle.allyPositions) { Difficulty = 5 };
		var move = ai.Act();
		Assert.Same(Ally(2), move.attackResult?.Target ?? move.skillResult.Targets[0]);

		// Its mage's best skill is a heal on its most wounded unit.
		Enemy(0).ReduceHealth(Enemy(0).Health - 30);
		var skill = new ZenvonixBattleAIActionSkill(Enemy(2));
		skill.CalculateScore();
		move = skill.GetResult();
		Assert.Equal(("Heal", Enemy(0)), (move.skillResult.SkillName, move.skillResult.Targets[0]));
	}

	[Theory]
	[InlineData(ZenvonixConstants.WEATHER_ACID)]
	[InlineData(ZenvonixConstants.WEATHER_METEOR)]
	public void TheRegionsWeatherStrikesAfterTheEnemysTurn(int weather)
	{
		Setup();
		(Communicator.CurrentWeather, Communicator.CurrentRegion) = (weather, weather);
		Load();
		var label = Object.FindObjectOfType<SkillNameController>().skillNameLabel;
		string name = ZenvonixConstants.WEATHER_PHENOMENON_NAME[weather].ToUpperInvariant();
		for (int turn = 0; turn < 15 && label.text.ToUpperInvariant() != name; turn++)
		{
			Run("click ButtonSkip");
			Engine.RunUntil(() => label.text.ToUpperInvariant() == name || state == STATE.NONE, 120);
		}
		Assert.Equal(name, label.text.ToUpperInvariant());
		// The player never struck: the enemies' wounds are the meteors' (50-100), the poison is the rain's.
		if (weather == ZenvonixConstants.WEATHER_ACID)
			Assert.Contains(Battle.allies.Concat(Battle.enemies), u => u.IsPoisoned);
		else
			Assert.Contains(Battle.enemies.Where(e => e.IsExist), e => e.MaxHealth - e.Health >= 50 && e.MaxHealth - e.Health <= 100);
		WaitIdle();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheResultRoundTripsAndTheRewardsFollowTheLosses()
	{
		Console.Start();
		var result = new BattleResult(true, new List<Character> { new Character(9, 2), null, new Character(2, 3), null, null, null },
			new List<Character> { null, new Character(1, 1), null, null, null, null }, new List<Character>(), new List<Character> { new Character(10, 4) },
			7, 3, false, false, new Dictionary<int, int> { { 1, 2 }, { 5, 1 } });
		Data.SaveBattleResult(result);
		var back = Data.LoadBattleResult();
		Assert.Equal(result.ToString(), back.ToString());
		Assert.Equal(new[] { 9, 0, 2, 0, 0, 0 }, back.survivorAttacker.Select(c => c?.ID ?? 0));
		Assert.Equal((7, 3, 2), (back.fortressIndex, back.fortressIndexAttacker, back.inventory[1]));

		// Dead allies pay half their value, dead enemies a quarter; a hero by its level. Crowns: won 2, lost 1, retreated 1 or 0.
		(Communicator.FortressType, Communicator.FortressLevel) = (FORTRESS_TYPE.GOLD, 1);
		var ours = new[] { new Character(2, 3) };
		var theirs = new[] { new Character(1, 1), new Character(10, 4) };
		var won = BattleRewardCalculator.CalculateRewards(ours, theirs, true, false);
		Assert.Equal((0 + 10 + 20, 20 + 0 + 15, 2), (won.ResourceReward.gold, won.ResourceReward.stone, won.Crown));
		Assert.Equal(1, BattleRewardCalculator.CalculateRewards(ours, theirs, false, false).Crown);
		Assert.Equal(1, BattleRewardCalculator.CalculateRewards(ours, theirs, true, true).Crown);
		Assert.Equal(0, BattleRewardCalculator.CalculateRewards(ours, theirs, false, true).Crown);
		Data.SaveBattleRewards(won, new BattleReward());
		Assert.Equal(won.ToString(), Data.LoadBattleRewardAttacker().ToString());
	}

	static int Progress() => ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL, 0);
}
