/*
 * Applies one skill use in a single pass. The skill level picks a row of effects from Effects and
 * from EffectsBack. CalculateTargets turns the first effect's target code into a target list and
 * sizes the per-target result arrays. The AP and HP costs are then paid, and each target is rolled
 * for a hit and run through every effect in its row. Per-target results share the target's index
 * across Targets, Texts, IsHit, IsAffectedBySkill and Damages in the returned SkillResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillResolver
{
	public static SkillResult ResolveEffects (InGameCharacter selectedTarget, InGameCharacter user, SkillData skill, int skillIndex)
	{
		// Skill levels count from 1, so level 1 reads row 0. skillIndex 0 uses Skill1Level and any
		// other index uses Skill2Level.
		EffectData[] array = skill.Effects [((skillIndex != 0) ? user.Skill2Level : user.Skill1Level) - 1];
		EffectData[] allyEffect = array;
		EffectData[] array2 = skill.EffectsBack [((skillIndex != 0) ? user.Skill2Level : user.Skill1Level) - 1];
		EffectData[] enemyEffect = array2;
		InGameCharacter[] targets = null;
		string[] texts = null;
		bool[] hits = null;
		bool[] affectedBySkill = null;
		int[] damages = null;
		// The target code comes from the first effect of this level's row, whereas TargetID below
		// is read from the first level's row.
		int target = array [0].Target;
		InGameCharacter[] allies = user.Allies;
		InGameCharacter[] enemies = user.Enemies;
		SkillResolver.CalculateTargets (user, target, selectedTarget, ref targets, ref texts, ref hits, ref affectedBySkill, ref damages, ref allies, ref enemies);
		if (targets == null) {
			return null;
		}
		// Costs are paid only after targets are known and before any hit is rolled.
		user.ReduceAP (skill.APCost);
		int num = 0;
		if (skill.HPCost > 0) {
			if (skill.isHPPercentage) {
				// A percentage cost is taken from current health and rounded down: 250 health with
				// HPCost 10 costs 25.
				num = Mathf.FloorToInt ((float)user.Health * (float)skill.HPCost / 100f);
			} else {
				num = skill.HPCost;
			}
			user.ReduceHealth (num);
		}
		SkillResult skillResult = new SkillResult ();
		skillResult.User = user;
		skillResult.Targets = targets;
		skillResult.SkillName = skill.Name;
		skillResult.TargetID = skill.Effects [0] [0].Target;
		for (int i = 0; i < targets.Length; i++) {
			// Targets whose Range is 0 get the Effects row, and any other Range gets the
			// EffectsBack row.
			array = ((targets [i].Range != 0) ? enemyEffect : allyEffect);
			bool flag = true;
			// Skills that cannot miss always hit; otherwise the user's approximate hit chance
			// against this target is rolled.
			if (skill.CanMiss) {
				flag = AzureRNG.TryChance (user.ApproxHit (targets [i]));
			}
			hits [i] = flag;
			if (flag) {
				// Buff effects below add into this single Buff. Each one overwrites duration with
				// its own Value2, so the last buff effect in the row sets the duration for all of
				// them.
				Buff buff = new Buff ();
				buff.buffName = skill.Name;
				for (int j = 0; j < array.Length; j++) {
					switch (array [j].ID) {
					case 1:
						targets [i].RecoverHealth ((int)array [j].Value);
						texts [i] = texts [i] + "^g6e6f5c3fHP " + array [j].Value + "\n";
						affectedBySkill [i] = true;
						break;
					case 2:
						// ReduceAP is given the negated value, so this raises the target's AP.
						targets [i].ReduceAP (-(int)array [j].Value);
						texts [i] = texts [i] + "^g5cff0affAP " + array [j].Value + "\n";
						affectedBySkill [i] = true;
						break;
					case 3:
					{
						int num2 = (int)array [j].Value;
						// A value of 999 calls CureAll; any other value is passed to Cure.
						if (num2 == 999) {
							targets [i].CureAll ();
						} else {
							targets [i].Cure (num2);
						}
						texts [i] = texts [i] + "Cured\n";
						affectedBySkill [i] = true;
						break;
					}
					case 4:
						// Ailment effects mark the target as affected even when the Value2 chance
						// roll fails. IMMUNE is shown only when the roll succeeds but the target
						// refuses the ailment.
						affectedBySkill [i] = true;
						if (AzureRNG.TryChance (array [j].Value2)) {
							if (targets [i].ApplyStun ((int)array [j].Value)) {
								texts [i] = texts [i] + "^gFeaffe6fSTUN\n";
								skillResult.IsAilments = true;
							} else {
								texts [i] = texts [i] + "IMMUNE\n";
							}
						}
						break;
					case 5:
					{
						// Damage depends on the user's TotalDamage, the effect's Value, whether
						// the target is defending, a reduction indexed by the current fortress
						// type and level, and the target's shield.
						int num2 = DamageCalculator.CalculateDamage (user.TotalDamage, array [j].Value, targets [i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION [Communicator.FortressType] [(int)Communicator.FortressLevel], targets [i].GetShield ());
						// This is read before ReduceHealth, so it records whether the target was
						// alive when struck.
						affectedBySkill [i] = (targets [i].Health > 0);
						damages [i] = num2;
						targets [i].ReduceHealth (num2);
						texts [i] = texts [i] + "^ge55fe22f" + num2 + "\n";
						break;
					}
					case 6:
						buff.atk += (int)array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "DMG UP\n";
						affectedBySkill [i] = true;
						break;
					case 7:
						buff.regenHP += (int)array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "Regeneration\n";
						affectedBySkill [i] = true;
						break;
					case 8:
						buff.counter += (int)array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "Vengeance\n";
						affectedBySkill [i] = true;
						break;
					case 9:
						affectedBySkill [i] = true;
						if (AzureRNG.TryChance (array [j].Value2)) {
							if (targets [i].ApplyPoison ((int)array [j].Value)) {
								texts [i] = texts [i] + "^gFeaffe6fPOISON\n";
								skillResult.IsAilments = true;
							} else {
								texts [i] = texts [i] + "IMMUNE\n";
							}
						}
						break;
					case 10:
						buff.acc += (int)array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "ACC UP\n";
						affectedBySkill [i] = true;
						break;
					case 11:
						affectedBySkill [i] = true;
						if (AzureRNG.TryChance (array [j].Value2)) {
							if (targets [i].ApplySilence ((int)array [j].Value)) {
								texts [i] = texts [i] + "^gFeaffe6fSILENCE\n";
								skillResult.IsAilments = true;
							} else {
								texts [i] = texts [i] + "IMMUNE\n";
							}
						}
						break;
					case 12:
						buff.cr += (int)array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "CR UP\n";
						affectedBySkill [i] = true;
						break;
					case 13:
						buff.cd += (int)array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "CD UP\n";
						affectedBySkill [i] = true;
						break;
					case 14:
						buff.eva += (int)array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "EVA UP\n";
						affectedBySkill [i] = true;
						break;
					case 15:
					{
						int num2 = DamageCalculator.CalculateDamage (user.TotalDamage, array [j].Value, targets [i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION [Communicator.FortressType] [(int)Communicator.FortressLevel], targets [i].GetShield ());
						targets [i].ReduceHealth (num2);
						texts [i] = texts [i] + "^ge55fe22f" + num2;
						affectedBySkill [i] = true;
						// The user heals by the same amount the target lost.
						user.RecoverHealth (num2);
						break;
					}
					case 16:
					{
						affectedBySkill [i] = true;
						// Here Value is the trigger chance. Random.Range with int bounds excludes
						// 4, so one of three ailments is picked: 1 poisons for 3, 2 silences for
						// 2, and 3 stuns for 1.
						bool flag2 = AzureRNG.TryChance (array [j].Value);
						if (flag2) {
							int num3 = UnityEngine.Random.Range (1, 4);
							int num4 = num3;
							if (num4 != 1) {
								if (num4 != 2) {
									if (num4 == 3) {
										if (targets [i].ApplyStun (1)) {
											texts [i] = texts [i] + "^gFeaffe6fSTUN\n";
											skillResult.IsAilments = true;
										} else {
											texts [i] = texts [i] + "IMMUNE\n";
										}
									}
								} else if (targets [i].ApplySilence (2)) {
									texts [i] = texts [i] + "^gFeaffe6fSILENCE\n";
									skillResult.IsAilments = true;
								} else {
									texts [i] = texts [i] + "IMMUNE\n";
								}
							} else if (targets [i].ApplyPoison (3)) {
								texts [i] = texts [i] + "^gFeaffe6fPOISON\n";
								skillResult.IsAilments = true;
							} else {
								texts [i] = texts [i] + "IMMUNE\n";
							}
						}
						break;
					}
					case 17:
						buff.shield += array [j].Value;
						buff.duration = (int)array [j].Value2;
						texts [i] = texts [i] + "SHIELD\n";
						affectedBySkill [i] = true;
						break;
					case 18:
					{
						// The heal scales with the user's damage: Value 50 and TotalDamage 120
						// heal 60.
						int num2 = (int)(array [j].Value / 100f * (float)user.TotalDamage);
						targets [i].RecoverHealth (num2);
						texts [i] = texts [i] + "^g6e6f5c3fHP " + num2 + "\n";
						affectedBySkill [i] = true;
						break;
					}
					default:
						break;
					}
				}
				// The buff is applied only if something was set on it, and the HP cost text is
				// added only in that case.
				if (buff.IsActive ()) {
					targets [i].ApplyBuff (buff);
					if (num > 0) {
						texts [i] += "HP - " + num;
					}
				}
			} else {
				// A miss replaces any text and still counts as affected.
				texts [i] = "^gffffcccfMISS";
				affectedBySkill [i] = true;
			}
		}
		skillResult.Texts = texts;
		skillResult.IsHit = hits;
		skillResult.IsAffectedBySkill = affectedBySkill;
		skillResult.Damages = damages;
		return skillResult;
	}

	/// <summary>
	/// Codes 1, 3 and 6 target only the selected character; other codes are handled below. Result
	/// arrays match the list length and start false, null or 0. An unknown code gives an empty list
	/// and empty arrays.
	/// </summary>
	private static void CalculateTargets (InGameCharacter user, int target, InGameCharacter selectedTarget, ref InGameCharacter[] targets, ref string[] textLabels, ref bool[] isHit, ref bool[] isAffected, ref int[] damages, ref InGameCharacter[] allies, ref InGameCharacter[] enemies)
	{
		List<InGameCharacter> list = new List<InGameCharacter> ();
		switch (target) {
		case 1:
		case 3:
		case 6:
			list.Add (selectedTarget);
			break;
		case 2:
		case 4:
		{
			// Code 2 takes allies and code 4 takes enemies, keeping those that exist, are alive
			// and whose Range is not 2.
			InGameCharacter[] array2 = (target != 2) ? enemies : allies;
			InGameCharacter[] array3 = array2;
			for (int i = 0; i < array3.Length; i++) {
				InGameCharacter inGameCharacter = array3 [i];
				if (inGameCharacter.IsExist && !inGameCharacter.IsDead && inGameCharacter.Range != 2) {
					list.Add (inGameCharacter);
				}
			}
			break;
		}
		case 5:
		{
			int num = -1;
			for (int j = 0; j < enemies.Length; j++) {
				if (enemies [j] == selectedTarget) {
					num = j;
					break;
				}
			}
			// Even indexes map to slot 0 and odd indexes to slot 1, pairing slot 0 with 2 and slot
			// 1 with 3. The first slot is added without a liveness check; its partner is added
			// only if it exists and is alive. If the selected target is not found, num stays -1,
			// and -1 % 2 is -1 in C#, which gives slot 1.
			if (num % 2 == 0) {
				num = 0;
			} else {
				num = 1;
			}
			list.Add (enemies [num]);
			InGameCharacter inGameCharacter2 = enemies [num + 2];
			if (inGameCharacter2.IsExist && !inGameCharacter2.IsDead) {
				list.Add (inGameCharacter2);
			}
			break;
		}
		case 7:
		{
			InGameCharacter[] array4 = (from e in enemies
			where e.Range != 2 && e.IsExist && !e.IsDead
			select e).ToArray<InGameCharacter> ();
			// These are three independent picks from eligible enemies, so nothing stops the same
			// enemy being added more than once and taking the effects repeatedly.
			for (int k = 0; k < 3; k++) {
				InGameCharacter item = array4 [AzureRNG.PickRandomIndex (array4.Length)];
				list.Add (item);
			}
			break;
		}
		case 8:
		{
			int num = -1;
			for (int l = 0; l < enemies.Length; l++) {
				if (enemies [l] == selectedTarget) {
					num = l;
					break;
				}
			}
			// Indexes 0 and 1 map to slot 0, and 2 and 3 map to slot 2, pairing 0 with 1 and 2
			// with 3. A selected target that is not found leaves -1, which maps to 0.
			if (num < 2) {
				num = 0;
			} else {
				num = 2;
			}
			list.Add (enemies [num]);
			InGameCharacter inGameCharacter3 = enemies [num + 1];
			if (inGameCharacter3.IsExist && !inGameCharacter3.IsDead) {
				list.Add (inGameCharacter3);
			}
			break;
		}
		}
		targets = list.ToArray ();
		isAffected = new bool[targets.Length];
		textLabels = new string[targets.Length];
		isHit = new bool[targets.Length];
		damages = new int[targets.Length];
		for (int m = 0; m < damages.Length; m++) {
			damages [m] = 0;
		}
	}
}
