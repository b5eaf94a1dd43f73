/*
 * Counts hit targets that the estimated damage would kill. It also counts targets in
 * UNIT_HAS_HEALING with AP of at least 9 while the enemy-side flag is set. It returns 0 when any
 * are counted among two or more targets, 0.25 for more than three targets otherwise, and 1
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillScoreDamageAllSilence
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effDatas = skill.Effects[skillLevel];
        // check for opponent has heal
        bool hasHealer = false;
        InGameCharacter[] enemies = user.Enemies;
        // hasHealer is true when any enemy whose Range is not 2 is alive with Health of 150 or
        // less; it is computed once for all targets.
        enemies = enemies.Where(e => e.Range != 2 && !e.IsDead && e.Health <= 150).ToArray();
        if (enemies.Length > 0)
        {
            hasHealer = true;
        }
        int targetsWithLowHealth = 0;
        var total = affectedTargets.Count;
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[1].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            if (affectedTargets[i].IsPoisoned)
            {
                totalDamage += (int)(15f);
            }
            if ((affectedTargets[i].Health - totalDamage <= 0))
            {
                targetsWithLowHealth++;
            }
            else if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains(affectedTargets[i].BaseChar.ID) && affectedTargets[i].AP >= 9 && hasHealer)
            {
                targetsWithLowHealth++;
            }
        }
        // Unlike the plain all-target scorer, one counted target among two is enough to give 0.
        if (targetsWithLowHealth > 0 && total > 1)
        {
            return 0f;
        }
        else if (total > 3)
        {
            return 0.25f;
        }
        else
        {
            return 1f;
        }
    }
}
