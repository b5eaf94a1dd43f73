using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rates an item for the AI on each ally and returns the ally it helps most with that score. Unlike
/// the skill scorers, higher is better: each effect adds the share of it that would not be wasted,
/// heals count only for a unit the strongest enemy hit could kill, AP only for a unit too drained to
/// attack, and a cure only when the ailment is there. A null key means the item helps nobody.
/// </summary>
public class ItemAIScore
{
    public static KeyValuePair<InGameCharacter, float> CalculateScore(ItemData item, List<InGameCharacter> allies, List<InGameCharacter> enemies)
    {
        int threat = 0;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].TotalDamage > threat)
                threat = enemies[i].TotalDamage;
        }

        InGameCharacter best = null;
        float bestScore = 0f;
        for (int i = 0; i < allies.Count; i++)
        {
            InGameCharacter ally = allies[i];
            float score = 0f;
            for (int j = 0; j < item.Effect.Length; j++)
            {
                EffectData effect = item.Effect[j];
                switch (effect.ID)
                {
                    case ZenvonixConstants.EFFECT_HP:
                        if (ally.Health <= threat)
                            score += Mathf.Min(effect.Value, ally.MaxHealth - ally.Health) / effect.Value;
                        break;
                    case ZenvonixConstants.EFFECT_AP:
                        if (!ally.IsAPEnoughToAttack)
                            score += Mathf.Min(effect.Value, ally.MaxAP - ally.AP) / effect.Value;
                        break;
                    case ZenvonixConstants.EFFECT_CURE:
                        int ailment = (int)effect.Value;
                        if ((ally.IsPoisoned && (ailment == 999 || ailment == ZenvonixConstants.AILMENTS_POISON)) ||
                            (ally.IsSilenced && (ailment == 999 || ailment == ZenvonixConstants.AILMENTS_SILENCE)) ||
                            (ally.IsStunned && (ailment == 999 || ailment == ZenvonixConstants.AILMENTS_STUN)))
                            score += 1f;
                        break;
                }
            }
            score /= item.Effect.Length;

            if (score > bestScore)
            {
                bestScore = score;
                best = ally;
            }
        }

        return new KeyValuePair<InGameCharacter, float>(best, bestScore);
    }
}
