/*
 * Counts a row target when the effDatas[1] hit (plus 15 if poisoned) would bring it to 0 Health or
 * less. A surviving target also counts if it is in UNIT_HAS_HEALING with AP of at least 9 and the
 * enemy-side flag is set. Any count across two or more targets gives 0, else 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillScoreDamageRowSilence
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effDatas = skill.Effects[skillLevel];
        // check for opponent has heal
        bool hasHealer = false;
        InGameCharacter[] enemies = user.Enemies;
        // The flag is set when any enemy whose Range is not 2 is alive with Health of 150 or less,
        // and it is computed once for all targets.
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
        if (targetsWithLowHealth > 0 && total > 1)
        {
            return 0f;
        }
        return 1f;
    }
}
