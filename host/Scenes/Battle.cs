// Scene BattleSimulator and the battle prefabs: Prefabs/HealthBarFrame, effects, projectiles and weather.
using System;
using System.Linq;
using UnityEngine;

public static partial class SceneTable
{
	static void RegisterBattle()
	{
		Engine.Scenes["BattleSimulator"] = () => {
			RegisterEffects();
			var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			(cam.orthographicSize, cam.transform.position) = (360, new Vector3(0, 0, -100));
			var input = Root<InGameInputController>();
			(input.allyPositions, input.enemyPositions) = (Positions(-1), Positions(1));
			(input.allies, input.enemies) = (Units(input.allyPositions, "Ally", "Character"), Units(input.enemyPositions, "Enemy", "Enemy"));
			(input.cameraTweener, input.mainCam) = (cam.gameObject.AddComponent<ObjectTweener>(), cam);
			var anim = Root<BattleAnimationController>();
			(anim.cameraTweener, anim.damageTextAnim) = (input.cameraTweener, Child<DamageTextAnimation>(anim, "damageText"));
			(anim.playerCenterPos, anim.enemyCenterPos) = (input.allyPositions[2].transform, input.enemyPositions[2].transform);
			Root<InGameEffectsModule>().characters = input.allies.Concat(input.enemies).ToArray();
			// Windows the game shows by activating them hold their labels and buttons.
			var retreat = Root<ConfirmRetreatController>();
			retreat.allies = input.allies;
			var organize = Root<OrganizeController>();
			organize.panel = Window(organize, "panel");
			organize.buttonLabel = Child<UILabel>(Button<OrganizeButton>(organize.panel, OrganizeButton.ACTION.SHOW_OR_END), "buttonLabel");
			// The action panel (shown while an ally is selected): attack, the two skills, close.
			var actions = Root<ActionController>();
			actions.tweener = Child<AzurePositionTweener>(actions, "panel");
			(Child<ButtonSkill>(actions.tweener, "skill1").skillIndex, Child<ButtonSkill>(actions.tweener, "skill2").skillIndex) = (0, 1);
			Child<ButtonAttack>(actions.tweener, "attack");
			Child<ButtonClose>(actions.tweener, "close");
			// The sub-menu, which the game slides out (in 0.2 s) in the enemy's turn and its other busy states: items, skip, retreat.
			var subMenu = Root<SubMenuController>();
			(subMenu.tweener = Child<AzurePositionTweener>(subMenu, "panel")).duration = 0.2f;
			Child<ButtonShowInventory>(subMenu.tweener, "inventory").gameObject.AddComponent<UIButton>();
			Child<ButtonSkip>(subMenu.tweener, "skip");
			Button<ConfirmRetreatButton>(subMenu.tweener, ConfirmRetreatButton.ACTION.SHOW).gameObject.AddComponent<UIButton>();
			var items = Root<InGameInventoryController>();
			items.panel = Window(items, "panel");
			items.items = ZenvonixData.ItemDictionary.Keys.Select(id => { var e = Child<InGameItemElement>(items.panel, "item" + id); e.ID = id; e.gameObject.AddComponent<UIButton>(); return e; }).ToArray();
			Child<InGameInventoryCloseButton>(items.panel, "close");
			Root<InGameOptionButtonHelper>().button = Button<OptionButton>(actions, OptionButton.ACTION.Option).gameObject;
			var status = Root<StatusBarContoller>();
			status.panel = Window(status, "panel", "charName", "damage", "rangeLabel");
			// The buff and ailment icons, each with its turns left.
			status.buffs = Enumerable.Range(0, 4).Select(i => Child<UISprite>(status.panel, "buff" + i)).ToArray();
			status.buffsDuration = status.buffs.Select(b => Child<UILabel>(b, "duration")).ToArray();
			var skillName = Root<SkillNameController>();
			skillName.panel = Window(skillName, "panel", "skillNameLabel");
			var itemInfo = Root<InGameItemDescriptionController>();
			itemInfo.panel = Window(itemInfo, "panel", "itemName", "itemDescription", "itemAmount");
			Child<ButtonInGameItemDescriptionClose>(itemInfo.panel, "close");
			var skillInfo = Root<SkillDescriptionController>();
			skillInfo.panel = Window(skillInfo, "panel", "skillName", "skillDescription", "skillCost");
			Child<ButtonCloseSkill>(skillInfo.panel, "close");
			var hint = Root<InGameInfoController>();
			hint.root = Window(hint, "root", "label").gameObject;
			var pvp = Root<InGamePVPController>();
			(pvp.leftPositions, pvp.rightPositions) = (input.allyPositions, input.enemyPositions);
			var dungeon = Root<DungeonGameOverController>();
			dungeon.reviveAnim = Child<SkillAnimationRevive>(dungeon, "revive");
			dungeon.reviveAnim.positions = input.allyPositions;
			var detail = Root<DetailedStatusController>();
			detail.tweener = Child<ObjectTweener>(detail, "panel");
			var middle = Root<BattleMiddleTextAnimation>();
			middle.textTweeners = new[] { Child<AzureScaleTweener>(middle, "text") };
			middle.textTweeners[0].gameObject.AddComponent<UILabel>();
			(middle.barTweener = Child<AzureTweener>(middle, "bar")).gameObject.AddComponent<UISprite>();
			// The retreat and arrange confirm windows, laid after the battle's buttons: their dark backgrounds lie over them.
			retreat.ConfirmRetreatWindow = Window(retreat, "window").gameObject;
			retreat.background = Backdrop(retreat.ConfirmRetreatWindow.transform, "background").AddComponent<UISprite>();
			retreat.miniLabel = Child<UILabel>(retreat.ConfirmRetreatWindow.transform, "miniLabel");
			foreach (var a in new[] { ConfirmRetreatButton.ACTION.RETREAT, ConfirmRetreatButton.ACTION.HIDE })
				Button<ConfirmRetreatButton>(retreat.ConfirmRetreatWindow.transform, a).gameObject.AddComponent<UIButton>();
			organize.confirmWindow = Window(organize, "confirmWindow").gameObject;
			organize.confirmBackground = Backdrop(organize.confirmWindow.transform, "confirmBackground").AddComponent<UISprite>();
			Button<OrganizeButton>(organize.confirmWindow.transform, OrganizeButton.ACTION.START_ORGANIZE);
			Button<OrganizeButton>(organize.confirmWindow.transform, OrganizeButton.ACTION.HIDE_CONFIRM);
			// The result window (hidden by its controller until shown) over the battle: title, rewards, OK back to the map.
			var result = Root<BattleResultController>();
			Backdrop(result.panel = Child<UIPanel>(result, "panel"), "backdrop");
			(result.title, result.gold, result.stone, result.crown) =
				(Child<UILabel>(result.panel, "title"), Child<UILabel>(result.panel, "gold"), Child<UILabel>(result.panel, "stone"), Child<UILabel>(result.panel, "crown"));
			Child<BattleResultButton>(result.panel, "ok");
			var arrows = Root<SlideArrowController>();
			(arrows.arrowLeft, arrows.arrowRight) = (Child<UISprite>(Child<Transform>(arrows, "left"), "arrow"), Child<UISprite>(Child<Transform>(arrows, "right"), "arrow"));
			Root<BackgroundLoader>().position = BackgroundLoader.Position.RIGHT;
			Roots(typeof(PlayerController), typeof(BackgroundLoader), typeof(PopUpTextController), typeof(InGamePVPResultAnimation),
				typeof(HandPointersController), typeof(TargetArrowShower), typeof(SkillTargetAnimationController),
				typeof(HealthbarGlowController), typeof(EmptySpaceController));
			for (int id = 53; id <= 66; id++)
				if (Type.GetType("TutorialModule" + id + ", Game") is Type t)
				{
					var module = (TutorialModule)Root(t);
					module.moduleID = id;
					t.GetField("mainCam")?.SetValue(module, cam);
				}
			// The options, opened by the option button, over the battle: resume.
			var options = Root<OptionPanelController>();
			options.OptionPanel = Window(options, "OptionPanel").gameObject;
			Backdrop(options.OptionPanel.transform, "backdrop");
			Button<OptionButton>(options.OptionPanel.transform, OptionButton.ACTION.Resume);
			// The PVP medal result shows on its own panel, hidden until it plays.
			var medals = UnityEngine.Object.FindObjectOfType<InGamePVPResultAnimation>();
			(medals.panel = Child<UIPanel>(medals, "panel")).gameObject.SetActive(false);
			// The dungeon's revive offer, then its game-over window, each hidden until shown and over the battle: the offer's price,
			// the player's emeralds, REVIVE (red when short, else blinking), BUY_JEWEL and SHOW_GAMEOVER; the window's title, wave,
			// best wave and rewards, and its OK to the menu, each shown in turn.
			Backdrop(dungeon.revivePanel = Window(dungeon, "revivePanel"), "backdrop");
			(dungeon.reviveCost, dungeon.ownedJewel) = (Child<UILabel>(dungeon.revivePanel, "reviveCost"), Child<UILabel>(dungeon.revivePanel, "ownedJewel"));
			var revive = Button<DungeonGameOverButton>(dungeon.revivePanel, DungeonGameOverButton.ACTION.REVIVE);
			(dungeon.redder, dungeon.blinker) = (Child<UISprite>(revive, "redder").gameObject, Child<UISprite>(revive, "blinker").gameObject);
			Button<DungeonGameOverButton>(dungeon.revivePanel, DungeonGameOverButton.ACTION.BUY_JEWEL);
			Button<DungeonGameOverButton>(dungeon.revivePanel, DungeonGameOverButton.ACTION.SHOW_GAMEOVER);
			Backdrop(dungeon.panel = Window(dungeon, "panel"), "backdrop");
			(dungeon.gameover, dungeon.score, dungeon.best, dungeon.jewelValue, dungeon.expValue) = (Child<UIWidget>(dungeon.panel, "gameover"),
				Child<UILabel>(dungeon.panel, "score"), Child<UILabel>(dungeon.panel, "best"), Child<UILabel>(dungeon.panel, "jewelValue"), Child<UILabel>(dungeon.panel, "expValue"));
			var ok = Button<DungeonGameOverButton>(dungeon.panel, DungeonGameOverButton.ACTION.MAIN_MENU);
			(dungeon.ok, dungeon.okButton) = (ok.gameObject.AddComponent<UIWidget>(), ok.gameObject.AddComponent<UIButton>());
		};
		// The units get their health bars from the prefab when they are set up.
		Engine.EmptyFields.Add("InGameCharacter.healthbar");
		foreach (var (field, n) in new[] { ("PopUpTextController.textAnimations", 12),
			("HandPointersController.pointers", 6), ("TargetArrowShower.hitRates", 4), ("SlideArrowController.tweeners", 2),
			("InGameInventoryController.tweeners", 1), ("InGameItemDescriptionController.tweeners", 1), ("SkillDescriptionController.tweeners", 1),
			("OrganizeController.tweenRoots", 4), ("SkillAnimationRevive.heals", 6), ("SkillAnimationBuffAll.buffs", 6),
			("SkillAnimationCardinalBlessing.heals", 6), ("SkillAnimationDylanBlessing.heals", 6), ("SkillAnimationFatalShot.particles", 6),
			("SkillAnimationOujaField.oujas", 6), ("SkillAnimationThunderStorm.thunders", 6), ("WeatherMeteorController.meteors", 8),
			("WeatherMeteorController.randomMeteors", 4) })
			Engine.ArrayLengths[field] = n;
		Engine.Prefabs["Prefabs/HealthBarFrame"] = () => Root<HealthBarController>().gameObject;
	}

	/// <summary>A window laid out hidden (the game activates it), holding labels for those fields of its owner.</summary>
	static UIPanel Window(Component owner, string name, params string[] labels)
	{
		var window = Child<UIPanel>(owner, name);
		window.gameObject.SetActive(false);
		Labels(owner, window, labels);
		return window;
	}

	/// <summary>Six slots a side, x going outward from the middle: front 0-1, back 2-3, reserve 4-5.</summary>
	static BattlePosition[] Positions(int side)
	{
		var p = Enumerable.Range(0, 6).Select(i => Root<BattlePosition>()).ToArray();
		for (int i = 0; i < 6; i++)
		{
			p[i].transform.position = new Vector3(side * 150 * (1 + i / 2), i % 2 == 0 ? 100 : -100, 0);
			(p[i].range, p[i].side) = ((BattlePosition.RANGE)(i / 2), p[i ^ 1]);
			if (i < 2) (p[i].back, p[i + 2].front) = (p[i + 2], p[i]);
		}
		return p;
	}

	/// <summary>The units in their slots, named by side and slot (Ally0, Enemy3...).</summary>
	static InGameCharacter[] Units(BattlePosition[] positions, string name, string layer) => positions.Select((p, i) => {
		var go = new GameObject(name + i) { layer = LayerMask.NameToLayer(layer) };
		go.transform.position = p.transform.position;
		go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 10);
		go.AddComponent<Renderer>();
		return go.AddComponent<InGameCharacter>();
	}).ToArray();

	/// <summary>Effects by name (each skill with its own animation module where the game has one, the default one playing a buff
	/// or a strike), projectiles, weather; their names come from the game data, loaded by the time the battle builds.</summary>
	static void RegisterEffects()
	{
		var plain = new[] { "Cured", "Poison", "CriticalEffect", "Charge", "SPT_Dust", "SPT_DustBack" }.Concat(ZenvonixConstants.SPLASH_NAME.Values)
			.Concat(ZenvonixData.ItemDictionary.Values.Select(i => i.EffectName)).Select(n => "Effects/" + n).Concat(new[] { "Projectiles/ArrowProjectile", "Projectiles/MageProjectile" });
		foreach (var path in plain) Effect(path, go => { });
		foreach (var skill in ZenvonixData.SkillDictionary.Values)
			foreach (var suffix in new[] { "", "R" })
				Effect("Effects/" + skill.Name + suffix, go => {
					var module = go.AddComponent(Type.GetType("SkillAnimation" + skill.Name.Replace(" ", "") + ", Game", false, true) ?? typeof(SkillAnimationDefault));
					int target = skill.Effects[0][0].Target;
					if (module is SkillAnimationDefault d && target != ZenvonixConstants.TARGET_SELF && target != ZenvonixConstants.TARGET_ALLIES && target != ZenvonixConstants.TARGET_ALLY)
						d.type = SkillAnimationDefault.TYPE.OFFENSIVE;
				});
		foreach (var w in ZenvonixConstants.WEATHER_EFFECT)
			Effect("Prefabs/WeatherEffects/" + w.Value, go => {
				if (w.Key == ZenvonixConstants.WEATHER_METEOR) go.AddComponent<WeatherMeteorAnimation>();
				else go.AddComponent<WeatherAnimationDefault>().weatherName = ZenvonixConstants.WEATHER_PHENOMENON_NAME[w.Key];
			});
	}

	static void Effect(string path, Action<GameObject> parts) => Engine.Prefabs[path] = () => {
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.AddComponent<ParticleSystem>().playOnAwake = false;
		parts(go);
		return go;
	};
}
