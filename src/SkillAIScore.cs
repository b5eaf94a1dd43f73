/*
 * Scores one candidate skill use by switching on the skill's ID and passing the arguments
 * unchanged to a per-skill scorer class, whose float it returns. Most scorers here treat 1 as the
 * neutral result and go lower, down to 0, under their own rule, such as a predicted kill, a buff
 * at least two allies would use, or an enemy with an offensive buff. Several IDs share a scorer,
 * so editing one changes every ID routed to it. No state is kept between calls; damage estimates
 * read DamageCalculator and the fortress reduction table chosen by Communicator.FortressType and
 * Communicator.FortressLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillAIScore
{
    /// <summary>
    /// The damage scorers index skill.Effects[skillLevel] and then read effect 0 or 1 of that row,
    /// so skillLevel must be a valid row for the chosen skill.
    /// </summary>
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, 
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        // A skill ID that matches no case below returns this 1 without any scorer being called.
        float score = 1;
        // The match is on the integer value of skill.ID; an integer with no case here leaves the
        // score at 1.
        switch ((ZenvonixConstants.SKILL_ID)skill.ID)
        {
            // Plain single-target damage: the result is the fraction of health the target keeps
            // after the estimated hit, and 0 on a kill.
            case ZenvonixConstants.SKILL_ID.ARROW_VULCAN:
            case ZenvonixConstants.SKILL_ID.SHADOW_BLADE:
            case ZenvonixConstants.SKILL_ID.HAMMER_FALL:
                score = SkillScoreDamageOne.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // Single-target damage that also weighs the poison still to be applied against the
            // poison the target already carries.
            case ZenvonixConstants.SKILL_ID.POISON_ARROW:
                score = SkillScoreDamageOnePoison.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // FATAL_SHOT uses the row scorer, which adds a poison term to each target's predicted
            // damage.
            case ZenvonixConstants.SKILL_ID.FATAL_SHOT:
                score = SkillScoreDamageRowPoison.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // Single-target damage with reductions when the target is not silenced; CRUSHING_BLOW
            // below shares this scorer.
            case ZenvonixConstants.SKILL_ID.BLINDING_BLOW:
            case ZenvonixConstants.SKILL_ID.BOOMERANG_BASH:
                score = SkillScoreDamageOneSilence.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // Single-target damage with stun-related reductions; RIPOSTE below also routes here.
            case ZenvonixConstants.SKILL_ID.SWORD_RUSH:
            case ZenvonixConstants.SKILL_ID.SWORD_SMASH:
                score = SkillScoreDamageOneStun.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.BLOOD_FANG:
                score = SkillScoreDrainOne.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // TURBULENCE, ANCHOR_RAM and DEATHBLOW use row scorers. These return 0 once at least
            // one of two or more hit targets is counted and 1 otherwise. A predicted kill always
            // counts, and the silence and stun variants count extra conditions.
            case ZenvonixConstants.SKILL_ID.TURBULENCE:
                score = SkillScoreDamageRow.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.ANCHOR_RAM:
                score = SkillScoreDamageRowSilence.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.DEATHBLOW:
                score = SkillScoreDamageRowStun.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // ARROW_STORM and OUJA_FIELD share the all-target scorer: 0 when more than one of
            // three or more targets would die, 0.3 for more than three targets otherwise, else 1.
            case ZenvonixConstants.SKILL_ID.ARROW_STORM:
            case ZenvonixConstants.SKILL_ID.OUJA_FIELD:
                score = SkillScoreDamageAll.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.IMPULSE:
                score = SkillScoreDamageAllPoison.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.THUNDERSTORM:
                score = SkillScoreDamageAllSilence.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // HEAL and RESTORATION share one scorer, as do CARDINAL_BLESSING and DYLAN_BLESSING
            // further down.
            case ZenvonixConstants.SKILL_ID.HEAL:
            case ZenvonixConstants.SKILL_ID.RESTORATION:
                score = SkillScoreHealDamageOne.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.CARDINAL_BLESSING:
                score = SkillScoreHealDamageAll.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // With fewer than three affected characters, the LETHAL_FOCUS, DEMONIC_VISION and
            // HAWK_SPIRITS scorers return 1; otherwise they return 0.2 when at least two of those
            // characters pass that buff's worth test.
            case ZenvonixConstants.SKILL_ID.LETHAL_FOCUS:
                score = SkillScoreBuffAtk.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.DEMONIC_VISION:
                score = SkillScoreCR.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.HAWK_SPIRITS:
                score = SkillScoreBuffAcc.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // ARCANE_SHIELD and BATTLE_ROAR share the shield scorer. It gives 0.15 when the user
            // lacks the buff and a live enemy whose Range is not 2 has an offensive buff.
            case ZenvonixConstants.SKILL_ID.ARCANE_SHIELD:
                score = SkillScoreBuffShield.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.MOONLIGHT_WALK:
                score = SkillScoreBuffEvaAtk.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.FORBIDDEN_ADRENALINE:
                score = SkillScoreForbiddenAdrenaline.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.DARK_LOTUS:
                score = SkillScoreDarkLotus.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.CRUSHING_BLOW:
                score = SkillScoreDamageOneSilence.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.SOUL_BREAKER:
                score = SkillScoreMinAPRow.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.SOUL_FEEDING:
                score = SkillScoreHealAP.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            // DARK_FLARE's score is random, 0 or 1 from AzureRNG, with the chance argument rising
            // as the user's health falls.
            case ZenvonixConstants.SKILL_ID.DARK_FLARE:
                score = SkillScoreDamage3Random.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.MASSACRE:
                score = SkillScoreMassacre.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.RIPOSTE:
                score = SkillScoreDamageOneStun.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.FEINT:
                score = SkillScoreFeint.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.WIND_FURY:
                score = SkillScoreWindFury.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.CANNIBALISM:
                score = SkillScoreCannibal.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.FROST_CLAW:
                score = SkillScoreFrostClaw.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.DYLAN_BLESSING:
                score = SkillScoreHealDamageAll.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.KILLER_INSTINCT:
                score = SkillScoreKillerInstinct.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.DRAGON_BREATH:
                score = SkillScoreDragonBreath.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.SAVAGERY:
                score = SkillScoreSavagery.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.DEADLY_SWEEP:
                score = SkillScoreDeadlySweep.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;
            case ZenvonixConstants.SKILL_ID.BATTLE_ROAR:
                score = SkillScoreBuffShield.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
                break;

            // BLINDFUL_RAM calls a two-argument method that reads only the user and returns Health
            // over MaxHealth; skill, skillLevel and currTarget are not passed.
            case ZenvonixConstants.SKILL_ID.BLINDFUL_RAM:
                score = SkillScoreBlindfulRam.CalculateSkillScore(user, affectedTargets);
                break;
        }

        return score;
    }
}
