/*
 * Chooses a move for a computer-controlled battle side each turn: an item use, a formation
 * reshuffle, an attack or a skill. The constructor reads the last played stage and the fortress
 * type to set an item budget, an item stock and a difficulty. Act turns difficulty into a chance
 * of a random attack instead of the best-scored move. DoBest scores an attack action and a skill
 * action for each unit in the first four ally slots, where a lower score is better, and keeps the
 * lowest. A score of 1 means no usable move, and GetResult then returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Zenvonix battle ai. AI for multiplayer with dynamic power difficulty scaling.
/// </summary>
public class ZenvonixBattleAI
{
    /// <summary>
    /// These slot arrays are read by the selection methods here, while the action classes use each
    /// character's own Allies and Enemies arrays.
    /// </summary>
    BattlePosition[] AllyPositions;
    BattlePosition[] EnemyPositions;

    /// <summary>
    /// Holds the stage index, 5 in PVP, or any value set through Difficulty; Act reads it each
    /// turn.
    /// </summary>
    int difficulty;
    /// <summary>
    /// Remaining item uses for this battle; once it reaches zero, UseItem returns no item.
    /// </summary>
    int itemUsage;

    /// <summary>
    /// Maps item ID to its remaining count; entries with a count below 1 are skipped.
    /// </summary>
    Dictionary<int, int> items;

    public ZenvonixBattleAI(BattlePosition[] AllyPositions, BattlePosition[] EnemyPositions)
    {
        this.AllyPositions = AllyPositions;
        this.EnemyPositions = EnemyPositions;

        items = new Dictionary<int, int>();

        // In each stage bracket, capital fortresses get a larger item budget.
        bool isCapital = Communicator.FortressType == FORTRESS_TYPE.CAPITAL;

        int lastPlayed = Data.GetLastStage();

        // Each bracket sets the item budget and the stock. Unity's integer Random.Range excludes
        // its upper bound, so Range(0, 2) gives 0 or 1 and Range(2, 5) gives 2 to 4. Stages 0 and
        // 1 get no items.
        switch (lastPlayed)
        {
            case 0: //Elvetshine Gate
            case 1: //To Serene Sea
                itemUsage = 0;
                break;
            case 2://To Toria Cotta Stone
            case 3:
                itemUsage = isCapital ? UnityEngine.Random.Range(0, 2) : 0;
                items.Add (1, 4);
                items.Add (8, 2);
                items.Add (10, 2);
                items.Add (9, 2);
                break;
            case 4: //To Sapphire Fields
                itemUsage = isCapital ? UnityEngine.Random.Range(0, 3) : 0;
                items.Add (1, 4);
                items.Add (8, 2);
                items.Add (10, 2);
                items.Add (9, 2);
                break;
            case 9: //Boss1 and 10
            case 10:
                itemUsage = isCapital ? UnityEngine.Random.Range(2, 5) : UnityEngine.Random.Range(0, 2);
                items.Add (1, 2);
                items.Add (2, 2);
                items.Add (8, 2);
                items.Add (10, 2);
                items.Add (9, 2);
                break;
            case 5: //To Serene Sea Part2
            case 6:
            case 7:
                itemUsage = isCapital ? UnityEngine.Random.Range(2, 5) : UnityEngine.Random.Range(0, 2);
                items.Add (1, 3);
                items.Add (2, 2);
                items.Add (8, 2);
                items.Add (10, 2);
                items.Add (9, 2);
                break;
            case 8: //Boss2 and 11 and 12
            case 11:
            case 12:
                itemUsage = isCapital ? UnityEngine.Random.Range(3, 6) : UnityEngine.Random.Range(0, 2);
                items.Add (2, 5);
                items.Add (8, 2);
                items.Add (10, 2);
                items.Add (9, 2);
                break;
            // Any stage number not listed above lands here, including values above 12.
            default: //To Sun City
                itemUsage = isCapital ? UnityEngine.Random.Range(0, 5) : UnityEngine.Random.Range(0, 2);
                items.Add (1, 3);
                items.Add (2, 2);
                items.Add (8, 2);
                items.Add (10, 2);
                items.Add (9, 2);
                break;                                
        }


        // The stage index doubles as difficulty. Values 0 to 4 pick their own rebel chance in Act,
        // and higher stages fall to its 1% default; for example, stage 8 gives a 1% chance.
        difficulty = lastPlayed;
		
		// In PVP, Act always takes its default 1% branch, whatever the stage.
		if (Communicator.IsPVP){
			difficulty = 5;
		}
    }
    
    /// <summary>
    /// Setting this to 99 makes Act choose DoRandomAttack every turn.
    /// </summary>
    public int Difficulty {
        get{ return difficulty; }
        set{ difficulty = value; }
    }
    
    /// <summary>
    /// Collects alive characters in non-reserve ally slots, skipping empty slots. It returns null
    /// only when AllyPositions is null; otherwise the list may be empty.
    /// </summary>
    List<InGameCharacter> GetAliveFrontlineUnits()
    {
        if (AllyPositions == null) return null;
        List<InGameCharacter> aliveUnits = new List<InGameCharacter>();
        for (int i = 0; i < AllyPositions.Length; i++)
        {
            if (AllyPositions[i].range == BattlePosition.RANGE.RESERVE) continue;
            InGameCharacter target = AllyPositions[i].Character;
            if (target != null && !target.IsDead) aliveUnits.Add(target);
        }
        return aliveUnits;
    }
    
    /// <summary>
    /// Mirrors GetAliveFrontlineUnits for the enemy slots.
    /// </summary>
    List<InGameCharacter> GetAliveEnemiesFrontlineUnits()
    {
        if (EnemyPositions == null) return null;
        List<InGameCharacter> aliveUnits = new List<InGameCharacter>();
        for (int i = 0; i < EnemyPositions.Length; i++)
        {
            if (EnemyPositions[i].range == BattlePosition.RANGE.RESERVE) continue;
            InGameCharacter target = EnemyPositions[i].Character;
            if (target != null && !target.IsDead) aliveUnits.Add(target);
        }
        return aliveUnits;
    }

    /// <summary>
    /// Picks at most one item per call. Each stocked item is scored by ItemAIScore against the live
    /// ally and enemy front lines, and the highest strictly positive score wins, together with the
    /// target it returned. Otherwise the result carries item ID 0 and a null target, which is what
    /// callers get when the budget is spent or nothing scores above zero.
    /// </summary>
    public KeyValuePair<InGameCharacter, ItemData> UseItem()
    {
        ItemData item = new ItemData();
        item.ID = 0;
        InGameCharacter target = null;

        if (itemUsage > 0)
        {
            List<InGameCharacter> allyUnits = GetAliveFrontlineUnits();
            List<InGameCharacter> enemyUnits = GetAliveEnemiesFrontlineUnits();

            // Because this starts at 0, an item needs a positive score to be chosen; on equal
            // scores the item met first in dictionary order stays.
            float maxScore = 0;

            foreach (KeyValuePair<int, int> keyValuePair in items)
            {
                if (keyValuePair.Value < 1)
                {
                    continue;
                }

                if (allyUnits != null)
                {

                    KeyValuePair<InGameCharacter, float> targetKeyValuePair = ItemAIScore.CalculateScore(ZenvonixData.ItemDictionary[keyValuePair.Key], allyUnits, enemyUnits);

                    if (targetKeyValuePair.Key != null && targetKeyValuePair.Value > maxScore)
                    {
                        item = ZenvonixData.ItemDictionary[keyValuePair.Key];
                        maxScore = targetKeyValuePair.Value;
                        target = targetKeyValuePair.Key;
                    }
                }
            }

            // Budget and stock are spent only when a target was found, and the stock is
            // decremented through the chosen item's ID.
            if (target != null)
            {
                itemUsage--;
                items[item.ID]--;
            }
        }

        return new KeyValuePair<InGameCharacter, ItemData>(target, item);
    }

    /// <summary>
    /// Difficulty 0 attacks whatever is in enemy slot 0 with a random able unit. Difficulties 1 to
    /// 4 act randomly with a 40, 30, 20 or 10 percent chance and otherwise take the best-scored
    /// move. 99 is fully random, and any other value uses 1 percent. The result may be null when no
    /// move is possible.
    /// </summary>
    public ZenvonixBattleAIResult Act()
    {
        ZenvonixBattleAIResult result;
        switch (difficulty)
        {
            case 0:
                result = DoRandomAttackUnit1();
                break;
            case 1:
                result = DoBestWithChance(40f);
                break;
            case 2:
                result = DoBestWithChance(30f);
                break;
            case 3:
                result = DoBestWithChance(20f);
                break;
            case 4:
                result = DoBestWithChance(10f);
                break;
            case 99:
                result = DoRandomAttack();
                break;
            default:
                result = DoBestWithChance(1f);
                break;
        }

        return result;
    }

    /// <summary>
    /// Collects alive allies, leaving out poisoned ones at 30 health or less, and compares each
    /// one's health to the average damage of alive non-reserve enemies. Depending on how many
    /// remain (3, 4, or 5 to 6) and on how those counts split, it swaps characters into chosen
    /// slots. An OrganizeResult is attached only when a swap ran; otherwise every field of the
    /// result stays null and DoBest moves on.
    /// </summary>
    ZenvonixBattleAIResult TryOrganize()
    {
        bool success = false;
        ZenvonixBattleAIResult attackResult = new ZenvonixBattleAIResult();

        List<InGameCharacter> charactersToProcess = new List<InGameCharacter>(AllyPositions.Length);
        // Records the occupants before any swap, so the OrganizeResult carries both the earlier
        // characters and the updated positions.
        InGameCharacter[] originalCharacters = new InGameCharacter[AllyPositions.Length];

        for (int i = 0; i < AllyPositions.Length; i++)
        {
            InGameCharacter c = AllyPositions[i].Character;
            originalCharacters[i] = c;

            if (!c.IsDead)
            {
                // A poisoned unit with health 30 is left out of both the count and the swaps; one
                // with health 31 is kept.
                if (c.IsPoisoned && (c.Health - 30) <= 0)
                {
                    continue;
                }

                charactersToProcess.Add(c);
            }
        }

        int totalAlive = charactersToProcess.Count;
        int averageDamage = 0;
        int heroUnitsAlive = 0;
        int highHP = 0;
        int lowHP = 0;

        List<InGameCharacter> heroFrontLine = new List<InGameCharacter>();

        List<InGameCharacter> enemies = GetAliveEnemiesFrontlineUnits();

        for (int i = 0; i < enemies.Count; i++)
        {
            averageDamage += enemies[i].TotalDamage;
        }

        // This is integer division: a total of 95 over 2 enemies gives 47.
        averageDamage /= enemies.Count;

        // Units above the average count as highHP. Those at or below it outside reserve count as
        // lowHP, and the heroes among them also go into heroFrontLine. Those at or below it in
        // reserve add 1 to heroUnitsAlive, or 2 if they are a hero.
        for (int i = 0; i < charactersToProcess.Count; i++)
        {
            if (charactersToProcess[i].Health > averageDamage)
            {
                highHP++;
            }
            else if (charactersToProcess[i].Health <= averageDamage && charactersToProcess[i].Position.range != BattlePosition.RANGE.RESERVE)
            {
                lowHP++;

                if (charactersToProcess[i].BaseChar.IsHero)
                {
                    heroFrontLine.Add(charactersToProcess[i]);
                }
            }
            else
            {
                heroUnitsAlive++;

                if (charactersToProcess[i].BaseChar.IsHero)
                {
                    heroUnitsAlive++;
                }
            }
        }

        // Excluded poisoned units do not count toward totalAlive.
        switch (totalAlive)
        {
            case 3: //hero is KO
                if (highHP == 2 && lowHP == 1)
                {
                    // The coin chooses between slot sets {0,2,4} and {1,3,5}. After sorting with
                    // the health comparer, the i-th character exchanges positions with whoever
                    // sits in the i-th chosen slot.
                    bool flip = AzureRNG.FlipCoin() ? true : false;
                    List<int> swapList = new List<int> { flip ? 0 : 1, flip ? 2 : 3, flip ? 4 : 5 };
                    charactersToProcess.Sort(new IngameCharacterHealthComparer());

                    for (int i = 0; i < charactersToProcess.Count; i++)
                    {
                        BattlePosition tempPosition = charactersToProcess[i].Position;
                        InGameCharacter tempCharacter = AllyPositions[swapList[i]].Character;
                        charactersToProcess[i].Position = AllyPositions[swapList[i]];
                        tempCharacter.Position = tempPosition;
                    }

                    success = true;
                }

                break;
            case 4: //hero is KO or not on FL and can be healed
                // This needs at least two units above average, exactly one at or below it off
                // reserve, and none at or below it in reserve.
                if (highHP >= 2 && lowHP == 1 && heroUnitsAlive == 0)
                {
                    bool flip = AzureRNG.FlipCoin() ? true : false;
                    // There are four target slots: 0,2,1,4 when the coin is true and 1,3,0,5 when
                    // it is false.
                    List<int> swapList = new List<int> { flip ? 0 : 1, flip ? 2 : 3, flip ? 1 : 0, flip ? 4 : 5 };
                    charactersToProcess.Sort(new IngameCharacterHealthComparer());

                    for (int i = 0; i < charactersToProcess.Count; i++)
                    {
                        BattlePosition tempPosition = charactersToProcess[i].Position;
                        InGameCharacter tempCharacter = AllyPositions[swapList[i]].Character;
                        charactersToProcess[i].Position = AllyPositions[swapList[i]];
                        tempCharacter.Position = tempPosition;
                    }

                    success = true;
                }

                break;
            case 5: //2 hero not on FL but have space to swap position
            case 6: //3 hero not on FL but have space to swap position

                // heroCount counts heroes at or below average outside reserve. One such hero
                // allows heroUnitsAlive up to 1, and two allow only 0.
                int heroCount = heroFrontLine.Count;

                if (heroCount > 0 && heroUnitsAlive <= (2 - heroCount))
                {
                    // After sorting with the hero comparer, the i-th character moves into slot i,
                    // exchanging positions with the current occupant.
                    charactersToProcess.Sort(new IngameCharacterHeroComparer());

                    for (int i = 0; i < charactersToProcess.Count; i++)
                    {
                        BattlePosition tempPosition = charactersToProcess[i].Position;
                        InGameCharacter tempCharacter = AllyPositions[i].Character;
                        charactersToProcess[i].Position = AllyPositions[i];
                        tempCharacter.Position = tempPosition;
                    }

                    success = true;
                }

                break;
            default:
                break;
        }

        if (success)
        {
            attackResult.organizeResult = new OrganizeResult(originalCharacters, AllyPositions);
        }

        return attackResult;
		
    }

    /// <summary>
    /// Gives an even chance of a random attack or a random skill.
    /// </summary>
    ZenvonixBattleAIResult DoRandom()
    {
        return AzureRNG.FlipCoin() ? DoRandomAttack() : DoRandomSkill();
    }

    /// <summary>
    /// Picks a random unit from the first four ally slots that exists, is alive and can attack,
    /// then attacks enemy slot 0 without checking valid targets. Returns null if no unit qualifies.
    /// </summary>
    ZenvonixBattleAIResult DoRandomAttackUnit1()
    {
        List<InGameCharacter> users = new List<InGameCharacter>(4);
        for (int i = 0; i < 4; i++)
        {
            InGameCharacter user = AllyPositions[i].Character;
            if (user.IsExist && !user.IsDead && user.CanAttack())
                users.Add(user);
        }

        InGameCharacter userP = null;
        int maxP = users.Count;
        if (maxP > 0)
        {
            userP = users[AzureRNG.PickRandomIndex(maxP)];
        }
        else
        {
            return null;
        }

        InGameCharacter targetP = EnemyPositions[0].Character;

        return new ZenvonixBattleAIResult() {
            attackResult = userP.Attack(targetP) 
        };
    }

    /// <summary>
    /// Slot 0 uses skill index 0 on enemy slot 0, with no usability checks.
    /// </summary>
    ZenvonixBattleAIResult DoSkill1Unit1()
    {
        return new ZenvonixBattleAIResult() {
            skillResult = AllyPositions[0].Character.UseSkill(EnemyPositions[0].Character, 0)
        };
    }

    /// <summary>
    /// Both the user and the target are uniform picks: the user from able units in the first four
    /// ally slots, the target from that user's GetValidAttackTarget list. Returns null when either
    /// list is empty.
    /// </summary>
    ZenvonixBattleAIResult DoRandomAttack()
    {

        List<InGameCharacter> users = new List<InGameCharacter>(4);
        for (int i = 0; i < 4; i++)
        {
            InGameCharacter user = AllyPositions[i].Character;
            if (user.IsExist && !user.IsDead && user.CanAttack())
                users.Add(user);
        }

        InGameCharacter userP = null;
        int maxP = users.Count;
        if (maxP > 0)
        {
            userP = users[AzureRNG.PickRandomIndex(maxP)];
        }
        else
        {
            return null;
        }

        List<InGameCharacter> targets = userP.GetValidAttackTarget();

        InGameCharacter targetP = null;
        int maxP2 = targets.Count;
        if (maxP2 > 0)
        {
            targetP = targets[AzureRNG.PickRandomIndex(maxP2)];
        }
        else
        {
            return null;
        }

        return new ZenvonixBattleAIResult(){
            attackResult = userP.Attack(targetP)
        };
    }

    /// <summary>
    /// Picks a random unit from the first four ally slots that exists, is alive and can use at
    /// least one skill, then one of its usable skills, flipping a coin when both are usable.
    /// </summary>
    ZenvonixBattleAIResult DoRandomSkill()
    {
        List<InGameCharacter> users = new List<InGameCharacter>(4);
        for (int i = 0; i < 4; i++)
        {
            InGameCharacter user = AllyPositions[i].Character;

            if (!user.IsDead && user.IsExist)
            {
                bool canSkill1 = user.CanUseSkill(user.Skill1);
                bool canSkill2 = user.CanUseSkill(user.Skill2);

                if (canSkill1 || canSkill2)
                {
                    users.Add(user);
                }
            }
        }

        InGameCharacter userP = null;
        int maxP = users.Count;
        if (maxP > 0)
        {
            userP = users[AzureRNG.PickRandomIndex(maxP)];
        }
        else
        {
            return null;
        }

        bool skill1 = userP.CanUseSkill(userP.Skill1);
        bool skill2 = userP.CanUseSkill(userP.Skill2);

        int selSkId = 0;
        if (skill1 && skill2)
        {
            selSkId = AzureRNG.FlipCoin() ? 0 : 1;
        }
        else if (skill1)
        {
            selSkId = 0;
        }
        else
        {
            selSkId = 1;
        }

        // selSkId 0 or 1 maps to Skill1 or Skill2. The target type comes from Effects[0][0], the
        // first level's entry, whatever the user's skill level.
        SkillData skid = ZenvonixData.SkillDictionary[selSkId == 0 ? userP.Skill1 : userP.Skill2];
        InGameCharacter targetable = null;

        // An empty list returns null here, and so does any target type that GetSkillTargets does
        // not handle.
        List<InGameCharacter> skillTargets = GetSkillTargets(userP, skid.Effects[0][0].Target);

        if (skillTargets.Count > 0)
        {
            targetable = skillTargets[AzureRNG.PickRandomIndex(skillTargets.Count)];
        }
        else
        {
            return null;
        }

        return new ZenvonixBattleAIResult() {
            skillResult = userP.UseSkill(targetable, selSkId)
        };
    }

    /// <summary>
    /// Organizing comes first when allowed outside PVP. Then each existing, alive unit in the first
    /// four slots gets an attack score and a skill score, and the lower one is kept, with a coin
    /// flip on a tie. Across units the lowest score wins, again flipping on ties. The winner's
    /// GetResult can still be null if its score stayed at 1.
    /// </summary>
    ZenvonixBattleAIResult DoBest()
    {
        ZenvonixBattleAIAction bestAction = null;

        if (Communicator.AICanOrganize && !Communicator.IsPVP)
        {
            ZenvonixBattleAIResult result = TryOrganize();

            if (result.organizeResult != null)
            {
                return result;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            InGameCharacter user = AllyPositions[i].Character;
            if (user.IsExist && !user.IsDead)
            {
                ZenvonixBattleAIActionAttack aa = new ZenvonixBattleAIActionAttack(user);
                aa.CalculateScore();

                ZenvonixBattleAIActionSkill ss = new ZenvonixBattleAIActionSkill(user);
                ss.CalculateScore();

                ZenvonixBattleAIAction current = null;

                if (aa.Score == ss.Score)
                {
                    current = AzureRNG.FlipCoin() ? (ZenvonixBattleAIAction)aa : ss;
                }
                else
                {
                    current = aa.Score < ss.Score ? (ZenvonixBattleAIAction)aa : ss;
                }

                if (bestAction == null)
                {
                    bestAction = current;
                }
                else
                {
                    // A lower score replaces the current best; for example, 0.31 replaces 0.5.
                    if (bestAction.Score > current.Score)
                    {
                        bestAction = current;
                    }
                    else if (bestAction.Score == current.Score)
                    {
                        bestAction = AzureRNG.FlipCoin() ? current : bestAction;
                    }
                }
            }
        }

        if (bestAction != null)
        {
            return bestAction.GetResult();
        }
        else
        {
            return null;            
        }
    }

    /// <summary>
    /// rebelChance is a percent passed to TryChance. On success a random attack replaces DoBest;
    /// difficulty 1, for example, passes 40.
    /// </summary>
    ZenvonixBattleAIResult DoBestWithChance(float rebelChance)
    {
        bool random = AzureRNG.TryChance(rebelChance);

        if (random)
        {
            return DoRandomAttack();
        }

        return DoBest();
    }

    /// <summary>
    /// Maps a skill target type to candidates from the first four slots. Types 3, 4, 5, 7 and 8
    /// give alive, existing enemies, and melee users only get enemies at Range 0. Types 2 and 6
    /// give alive, existing allies, and type 1 gives the user alone. Any other type gives an empty
    /// list.
    /// </summary>
    List<InGameCharacter> GetSkillTargets(InGameCharacter user, int targetID)
    {
        List<InGameCharacter> targets = new List<InGameCharacter>(4);

        switch (targetID)
        {
            case 3: // "1 enemy"
            case 4: // "2 enemies"
            case 5: // "Around"
            case 7: // "Random"
            case 8: // "Behind"

                for (int i = 0; i < 4; i++)
                {
                    InGameCharacter c = EnemyPositions[i].Character;

                    if (user.IsMelee)
                    {
                        if(c.Range != 0)
                        {
                            continue;
                        }
                    }

                    if(!c.IsDead && c.IsExist)
                    {
                        targets.Add(c);
                    }
                }

                break;
            case 2:
            case 6:
                for (int i = 0; i < 4; i++)
                {
                    InGameCharacter c = AllyPositions[i].Character;

                    if(!c.IsDead && c.IsExist)
                    {
                        targets.Add(c);
                    }
                }
                break;            
            case 1: //"Self"
                targets.Add(user);
                break;
        }

        return targets;
    }
}

/// <summary>
/// Shared scoring for attack and skill actions, where a lower score marks a more attractive move
/// and 1 is the starting, no-move value. Subclasses set user in their constructor, fill score and
/// target in CalculateScore, and turn those into a result in GetResult.
/// </summary>
public abstract class ZenvonixBattleAIAction
{
    protected InGameCharacter user;
    protected InGameCharacter target;
    protected float score;

    protected ZenvonixBattleAIAction()
    {
    }

    public float Score
    {
        get { return score; }
    }

    /// <summary>
    /// Rates the user's own state from 0 to 1, lower being more favored. hpScore becomes 0 when the
    /// strongest hit from a qualifying enemy would bring the user's health (less 15 if poisoned) to
    /// 0 or below, and 1 otherwise. apScore is the missing fraction of AP. Example: the user
    /// survives with AP 4 of 10, giving 0.1×0.6 + 0.9×1 = 0.96, halved to 0.48 with an offensive
    /// buff. The Forbidden Adrenaline buff returns 0.
    /// </summary>
    protected virtual float CalculateFit()
    {
        if (user.HasBuff("Forbidden Adrenaline"))
        {
            return 0f;
        }

        float apScore = 1f - (float)user.AP / (float)user.MaxAP;
        float hpScore = user.Health;

        if (user.IsPoisoned)
        {
            hpScore -= 15f;
        }

        int hpAttDamage = 0;

        InGameCharacter[] enemies = user.Enemies;

        // Enemies at Range 2 and dead enemies are ignored when finding the strongest hit.
        enemies = enemies.Where(e => e.Range != 2 && !e.IsDead).ToArray();


        for (int j = 0; j < enemies.Length; j++)
        {
            int dmg = enemies[j].TotalDamage;

            if (dmg > hpAttDamage)
            {
                hpAttDamage = dmg;
            }
        }

        if (hpScore - hpAttDamage <= 0)
        {
            hpScore = 0;
        }
        else
        {
            hpScore = 1;
        }

        float weightHp = 0.9f;
        float weightAp = 0.1f;

        float score = (apScore * weightAp) + (hpScore * weightHp);

        return score * (user.HasOffensiveBuff() ? 0.5f : 1f);
    }

    /// <summary>
    /// Rates a target from 0 to 1, lower being a better target, and heroes return 0.1 at once. AP
    /// and evasion are divided by AP_MAX_RELATIVE and EVA_MAX_RELATIVE, capped at 1, weighted and
    /// combined 0.1 to 0.9, and the evasion term is inverted for skills. A target whose Range
    /// equals 0 for melee or 1 for ranged adds nothing; other targets add 0.1. Attack example with
    /// weights 0.2 and 0.3: AP 5 and evasion 10 give 0.9 and 0.12, rangeScore 0.198, and 0.1782 for
    /// a melee target at Range 0.
    /// </summary>
    protected virtual float CalculateEnemyScore(bool usingSkill, InGameCharacter currTarget, float weightHP, float weightAP, float weightEva)
    {
        float weightFitScore = 0.9f;
        float weightRangeScore = 0.1f;

        float rangeScore = 1;

        if (currTarget.BaseChar.IsHero)
        {
            return 0.1f;
        }

        float APScore = (currTarget.AP / ZenvonixAIConstants.AP_MAX_RELATIVE);

        if (APScore > 1f)
        {
            APScore = 1f;
        }

        APScore *= weightAP;
        APScore = 1f - APScore;

        float EvaScore = (currTarget.TotalEvasion / ZenvonixAIConstants.EVA_MAX_RELATIVE);

        if (EvaScore > 1f)
        {
            EvaScore = 1f;
        }

        EvaScore *= weightEva;

        if (usingSkill)
        {
            EvaScore = 1f - EvaScore;
        }

        rangeScore = (APScore * weightRangeScore) + (EvaScore * weightFitScore);

        float rangeAttack = 1f;
        int rAttack = currTarget.IsMelee ? 0 : 1;
        
        if (currTarget.Range == rAttack) 
        {
            rangeAttack = 0f;
        }

        return (rangeScore * weightFitScore) + (rangeAttack * weightRangeScore);
    }

    public abstract ZenvonixBattleAIResult GetResult();
}

/// <summary>
/// Scores a basic attack as 0.4 damage, 0.3 hit, 0.1 enemy and 0.2 fit, with every term
/// lower-is-better.
/// </summary>
public class ZenvonixBattleAIActionAttack : ZenvonixBattleAIAction
{
    public const float weightDamage = 0.4f;
    public const float weightHit = 0.3f;
    public const float weightEnemy = 0.1f;
    public const float weightFit = 0.2f;

    public ZenvonixBattleAIActionAttack(InGameCharacter user)
    {
        this.user = user;
        this.score = 1f;
    }

    /// <summary>
    /// Walks the user's valid attack targets and keeps the lowest total strictly under the starting
    /// 1, flipping a coin on ties. A unit that cannot attack, or has no targets, keeps score 1 and
    /// a null target. Example: damage 0.1, hit 0.2, enemy 0.1782 and fit 0.96 give 0.04 + 0.06 +
    /// 0.01782 + 0.192 = 0.30982.
    /// </summary>
    public void CalculateScore()
    {
        if (!user.CanAttack())
        {
            score = 1f;
            return;
        }

        InGameCharacter[] targets = user.GetValidAttackTarget().ToArray();

        for (int i = 0; i < targets.Length; i++)
        {
            float damageScore = CalculateDamageScore(targets[i]);
            float hitScore = CalculateHitScore(targets[i]);
            // weightFit and weightHit are passed in as the AP and evasion weights, 0.2 and 0.3.
            float enemyScore = CalculateEnemyScore(false, targets[i], 0.5f, weightFit, weightHit);
            float fit = CalculateFit();

            float finalScore = (damageScore * weightDamage) + (hitScore * weightHit) + (enemyScore * weightEnemy) + (fit * weightFit);

            if (finalScore < score)
            {
                score = finalScore;
                target = targets[i];
            }
            else if (finalScore == score)
            {
                bool flip = AzureRNG.FlipCoin();
                if (flip)
                {
                    score = finalScore;
                    target = targets[i];
                }
            }
        }
    }

    /// <summary>
    /// A poisoned target that poison alone will bring to 0 or below (health minus 15 per remaining
    /// turn) scores 1, which steers attacks elsewhere; for example, health 40 with duration 3 gives
    /// -5 and scores 1.
    /// </summary>
    float CalculateDamageScore(InGameCharacter target)
    {
        if (target.IsPoisoned)
        {
            float hpLeft = target.Health - (15 * target.PoisonDuration);

            if (hpLeft <= 0)
            {
                return 1f;
            }
        }

        float scoreAttack = CalculateAttackScore(target);

        return scoreAttack;
    }

    /// <summary>
    /// Returns 0.1 when the target falls within two hits and 1 otherwise, and poison adds 15 to the
    /// per-hit damage. Example with damage 30: health 50 gives ceil(1.67)-1 = 1 and scores 0.1,
    /// while health 100 gives 3 and scores 1.
    /// </summary>
    float CalculateAttackScore(InGameCharacter target)
    {
        if (target == null)
        {
            return 1f;
        }

        if (!user.CanAttack())
        {
            return 1f;
        }

        float dmg = user.TotalDamage;

        if (target.IsPoisoned)
        {
            dmg += 15f;
        }

        float hitCountToDie = Mathf.CeilToInt(target.Health / dmg) - 1;

        if (hitCountToDie > 1)
        {
            hitCountToDie = 1;
        }
        else
        {
            hitCountToDie = 0.1f;
        }

        return hitCountToDie;
    }

    /// <summary>
    /// Turns the approximate hit chance in percent into a miss fraction: 80 gives 0.2, and anything
    /// above 100 is clamped to 0.
    /// </summary>
    float CalculateHitScore(InGameCharacter target)
    {
        if (target == null)
        {
            return 1f;
        }

        float hit = user.ApproxHit(target);

        hit = (100f - hit) / 100f;

        if (hit < 0)
        {
            hit = 0;
        }

        return hit;
    }

    /// <summary>
    /// A score of 1 or more means no target was chosen, so no attack is made.
    /// </summary>
    public override ZenvonixBattleAIResult GetResult()
    {
        if (score >= 1f)
        {
            return null;
        }

        return new ZenvonixBattleAIResult() {
            attackResult = user.Attack(target)
        };
    }
}

/// <summary>
/// Scores each usable skill against each valid target as 0.7 skill score, 0.2 fit and 0.1 enemy,
/// keeping the lowest along with the skill's slot index.
/// </summary>
public class ZenvonixBattleAIActionSkill : ZenvonixBattleAIAction
{
    public const float weightSkill = 0.7f;
    public const float weightFit = 0.2f;
    public const float weightEnemy = 0.1f;

    /// <summary>
    /// Holds 0 for Skill1 or 1 for Skill2 and is passed to UseSkill.
    /// </summary>
    int skillIndex;

    public ZenvonixBattleAIActionSkill(InGameCharacter user)
    {
        this.user = user;
        this.score = 1f;
    }

    public void CalculateScore()
    {
        // The reset lets a repeated call start fresh.
        score = 1f;

        if (!user.CanUseSkill(user.Skill1) && !user.CanUseSkill(user.Skill2))
        {
            return;
        }

        // With Forbidden Adrenaline no skill is considered, whereas for attacks the same buff
        // drops fit to 0.
        if (user.HasBuff("Forbidden Adrenaline"))
        {
            return;
        }

        for (int i = 0; i < 2; i++)
        {
            int skillId = (i == 0) ? user.Skill1 : user.Skill2;

            if (!user.CanUseSkill(skillId))
            {
                continue;
            }

            SkillData skill = ZenvonixData.SkillDictionary[skillId];
            // SkillLevel is 1-based, so level 1 reads Effects[0]; the first effect's Target
            // chooses the targeting rule.
            int skillLevel = user.SkillLevel(skillId) - 1;
            int targetType = skill.Effects[skillLevel][0].Target;

            float fit = CalculateFit();

            List<InGameCharacter> targets = GetValidTargets(targetType);

            for (int j = 0; j < targets.Count; j++)
            {
                List<InGameCharacter> affectedTarget = GetAffectedTargets(targetType, targets[j], targets);

                float skillScore = CalculateSkillScore(skill, skillLevel, targets[j], affectedTarget);
                // For skills, target AP is weighted 0.1 and evasion 0.5, and the evasion term is
                // inverted.
                float enemyScore = CalculateEnemyScore(true, targets[j], 0.4f, weightEnemy, 0.5f);

                skillScore = (skillScore * weightSkill) + (fit * weightFit) + (enemyScore * weightEnemy);

                if (skillScore < score)
                {
                    score = skillScore;
                    target = targets[j];
                    skillIndex = i;
                }
                else if (skillScore == score)
                {
                    bool flip = AzureRNG.FlipCoin();
                    if (flip)
                    {
                        score = skillScore;
                        target = targets[j];
                        skillIndex = i;
                    }
                }
            }
        }
    }

    float CalculateSkillScore(SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        return SkillAIScore.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
    }

    /// <summary>
    /// Lists whom a skill hits when aimed at selectedTarget. Types 2, 4 and 7 hit every valid
    /// target. Type 5 adds the first alive, existing neighbour not at Range 2, and type 8 adds the
    /// Side occupant if there is one. Types 1, 3 and 6 hit only the selected target, and other
    /// types give an empty list.
    /// </summary>
    static List<InGameCharacter> GetAffectedTargets(int target, InGameCharacter selectedTarget, List<InGameCharacter> targets)
    {
        List<InGameCharacter> affectedTarget = new List<InGameCharacter>();

        switch (target)
        {
            case 2:
            case 4:
            case 7:
                affectedTarget = new List<InGameCharacter>(targets);
                break;
            case 5:
                affectedTarget.Add(selectedTarget);
                for (int i = 0; i < 2; i++)
                {
                    // Back is checked before Front, and the loop stops at the first neighbour that
                    // qualifies, so at most two characters are listed.
                    BattlePosition iP = (i == 0) ? selectedTarget.Position.Back : selectedTarget.Position.Front;
                    if (iP == null)
                        continue;
                    InGameCharacter c = iP.Character;
                    if (c.IsExist && !c.IsDead && c.Range != 2)
                    {
                        affectedTarget.Add(c);
                        break;
                    }
                }
                break;
            case 8:
                affectedTarget.Add(selectedTarget);

                if (selectedTarget.Position.Side != null)
                {
                    InGameCharacter adjecentC = selectedTarget.Position.Side.Character;
                    if (adjecentC != null)
                    {
                        affectedTarget.Add(adjecentC);
                    }
                }

                break;
            case 1:
            case 3:
            case 6:
                affectedTarget.Add(selectedTarget);
                break;
        }

        return affectedTarget;
    }

    /// <summary>
    /// Works like GetSkillTargets, but draws from the user's Allies and Enemies arrays and excludes
    /// anyone at Range 2; melee users still see only Range 0 enemies.
    /// </summary>
    List<InGameCharacter> GetValidTargets(int target)
    {
        List<InGameCharacter> targets = new List<InGameCharacter>();

        switch (target)
        {
            case 2:
            case 6:
                {
                    InGameCharacter[] allies = user.Allies;

                    for (int k = 0, currLenK = allies.Length; k < currLenK; k++)
                    {
                        InGameCharacter c = allies[k];

                        if (c.IsExist && !c.IsDead && c.Range != 2)
                        {
                            targets.Add(c);
                        }
                    }
                }
                break;
            case 3:
            case 4:
            case 5:
            case 7:
            case 8:
                {
                    InGameCharacter[] enemies = user.Enemies;

                    for (int k = 0, currLenK = enemies.Length; k < currLenK; k++)
                    {
                        InGameCharacter c = enemies[k];

                        if (user.IsMelee)
                        {
                            if (c.Range != 0)
                            {
                                continue;
                            }
                        }

                        if (c.IsExist && !c.IsDead && c.Range != 2)
                        {
                            targets.Add(enemies[k]);
                        }
                    }
                }
                break;
            case 1:
                targets.Add(user);
                break;
        }

        return targets;
    }

    /// <summary>
    /// skillIndex is the 0 or 1 kept by CalculateScore.
    /// </summary>
    public override ZenvonixBattleAIResult GetResult()
    {
        if (score >= 1f)
        {
            return null;
        }

        return new ZenvonixBattleAIResult() {
            skillResult = user.UseSkill(target, skillIndex)
        };
    }
}

/// <summary>
/// Holds one chosen move as an organize, attack or skill result; the methods here fill at most one
/// of the three fields.
/// </summary>
public class ZenvonixBattleAIResult
{
    public OrganizeResult organizeResult;
    public AttackResult attackResult;
    public SkillResult skillResult;

    public ZenvonixBattleAIResult()
    {
    }
}
