/*
 * Runs a computer-controlled ruler's turn: it ranks fortresses to attack, builds six-slot teams
 * from the ruler's stock or by buying units, garrisons threatened fortresses, buys fortress, unit
 * and hero upgrades, and settles AI-only battles with a weighted random roll. All state is static.
 * CalculateFortressDistances fills a map of hop counts from each active ruler's capital. BeginAI
 * then stores the acting ruler, its attackable fortresses and its buyable units, which TryAttack,
 * TryAttackTutorial and AssignDefense read and EndAI clears. Power scores choose attack targets,
 * while GetRelativeCost, with 2.0 as the cut-off, chooses which upgrades get bought.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("AI/ZenvonixAI")]
public class ZenvonixAI
{
    /// <summary>
    /// Floor on the ruler's total resources that TryUpgradeUnit and TryUpgradeHero check, with
    /// Resource.BiggerOrEqualThan, before spending anything.
    /// </summary>
    static readonly Resource MinimumSaving = new Resource(0, 0);
    private const float HPvar = 833.3333f;
    private const float EVAvar = 125.0f;
    private const float APvar = 30.0f;
    private const float DMGvar = 400.0f;
    private const float ACCvar = 571.4286f;
    private const float CRvar = 1333.3333f;
    private const float CDvar = 13.333333f;

    /// <summary>
    /// Maps each fortress to a dictionary from ruler ID to the smallest number of neighbor hops
    /// between that ruler's capital and the fortress. It is filled by CalculateFortressDistances
    /// and read by GetTargetFortresses and TryUpgradeFortresses, and a lookup throws if the
    /// fortress cannot be reached from that ruler's capital or the ruler was skipped.
    /// </summary>
    private static Dictionary<Fortress, Dictionary<int, int>> fortressDistances = null;

    /// <summary>
    /// Ruler whose turn is being played, set by BeginAI and cleared by EndAI; almost every private
    /// helper reads it, so they only work between those two calls.
    /// </summary>
    private static Ruler ruler = null;
    /// <summary>
    /// Copy of the ruler's attackable fortresses taken in BeginAI; each accepted attack removes its
    /// target so later attacks in the same turn choose other fortresses.
    /// </summary>
    private static List<Fortress> attackables = null;
    /// <summary>
    /// Units the ruler may buy at its current unit levels, built by CacheBuyableUnits;
    /// PickUnitOrBuy checks requested IDs against it.
    /// </summary>
    private static List<Character> buyableUnits = null;

    /// <summary>
    /// Rebuilds the distance map from scratch. Every fortress gets an empty inner dictionary first,
    /// so the later Add calls for reachable fortresses always find their key. Each ruler that is
    /// not defeated then contributes one entry per fortress reachable from its capital.
    /// </summary>
    public static void CalculateFortressDistances(List<Fortress> forts, List<Ruler> rulers)
    {
        fortressDistances = new Dictionary<Fortress, Dictionary<int, int>>();
        for (int i = 0; i < forts.Count; ++i)
        {
            fortressDistances.Add(forts[i], new Dictionary<int, int>());
        }

        for (int i = 0; i < rulers.Count; ++i)
        {
            if (rulers[i].IsDefeated)
            {
                continue;
            }

            Dictionary<Fortress, int> dict = new Dictionary<Fortress, int>();
            int id = rulers[i].RulerID;
            // The search starts at the capital with distance 0, so the capital itself maps to 0
            // and its direct neighbors map to 1.
            UpdateDistanceDictionary(dict, new Fortress[] { rulers[i].Capital }, 0);
            foreach (KeyValuePair<Fortress, int> kvp in dict)
            {
                fortressDistances[kvp.Key].Add(id, kvp.Value);
            }
        }
    }

    /// <summary>
    /// Recursive relaxation from a set of fortresses at a given distance: a fortress seen for the
    /// first time is recorded, and a known one is updated only when the new distance is strictly
    /// smaller. Only those two cases recurse into the neighbors at distance + 1, so the recursion
    /// stops once no shorter path is found. Example: a fortress first reached through a long path
    /// at distance 3 is lowered to 2 when a shorter path arrives, and its neighbors are then
    /// revisited at 3.
    /// </summary>
    private static void UpdateDistanceDictionary(Dictionary<Fortress, int> dict, Fortress[] currentForts, int currentDistance)
    {
        for (int i = 0; i < currentForts.Length; ++i)
        {
            Fortress current = currentForts[i];
            if (dict.ContainsKey(current))
            {
                if (dict[current] > currentDistance)
                {
                    dict[current] = currentDistance;
                    for (int j = 0; j < current.neighbors.Length; ++j)
                    {
                        UpdateDistanceDictionary(dict, current.neighbors, currentDistance + 1);
                    }
                }
            }
            else
            {
                dict.Add(current, currentDistance);
                for (int j = 0; j < current.neighbors.Length; ++j)
                {
                    UpdateDistanceDictionary(dict, current.neighbors, currentDistance + 1);
                }
            }
        }
    }

    /// <summary>
    /// Empties the distance map without rebuilding it, so later distance lookups throw until
    /// CalculateFortressDistances runs again.
    /// </summary>
    public static void ClearFortressDistances()
    {
        fortressDistances.Clear();
    }

    /// <summary>
    /// Combat strength of one unit: level counts 0.25 and each skill level counts 0.1, scaled by
    /// the category multiplier. Example: level 4 with skill levels 2 and 1 gives 1.0 + 0.2 + 0.1 =
    /// 1.3 before scaling. When applyRangePenalty is set, melee units keep 80% of that value.
    /// </summary>
    public static float GetUnitPower(Character chara, bool applyRangePenalty)
    {
        float basePower = chara.Level * 0.25f + chara.Skill1Level * 0.1f + chara.Skill2Level * 0.1f;
        basePower *= ZenvonixAIConstants.UNIT_POWER_MUL[chara.Category];
        if (applyRangePenalty && chara.Type == WarriorTypes.Melee)
        {
            basePower *= 0.8f;
        }
        return basePower;
    }

    /// <summary>
    /// Same score as the two-argument overload, then scaled by 1 + bonusFortification / 1000. A
    /// bonus of 200 therefore multiplies the unit's power by 1.2.
    /// </summary>
    public static float GetUnitPower(Character chara, bool applyRangePenalty, float bonusFortification)
    {
        float basePower = chara.Level * 0.25f + chara.Skill1Level * 0.1f + chara.Skill2Level * 0.1f;
        basePower *= ZenvonixAIConstants.UNIT_POWER_MUL[chara.Category];
        if (applyRangePenalty && chara.Type == WarriorTypes.Melee)
        {
            basePower *= 0.8f;
        }
        basePower *= 1 + (bonusFortification * 0.001f);
        return basePower;
    }

    /// <summary>
    /// Sums unit powers over a team and skips empty (null) slots, so a list padded to six slots
    /// scores the same as its non-null units.
    /// </summary>
    public static float GetUnitsPower(List<Character> units, bool applyRangePenalty)
    {
        float power = 0;
        for (int i = 0; i < units.Count; ++i)
        {
            if (units[i] != null)
            {
                power += GetUnitPower(units[i], applyRangePenalty);
            }
        }

        return power;
    }

    /// <summary>
    /// Defensive score of a fortress: each garrisoned unit is scored with the melee penalty and
    /// boosted by the damage-reduction value for the fortress's type and level. This is used as the
    /// number an attacking team's power must reach.
    /// </summary>
    public static float GetFortressPower(Fortress fort)
    {
        float power = 0;
        float damageReductionMultiplier = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[fort.type][fort.Level];
        List<Character> units = fort.Units;
        for (int i = 0; i < units.Count; ++i)
        {
            if (units[i] != null)
            {
                power += GetUnitPower(units[i], true, damageReductionMultiplier);
            }
        }

        float forceBalanceBonus = 0;
        // Only owners numbered above 1 add a bonus: 0.125 per fortress the acting ruler holds
        // beyond that owner's count, looked up as ruler Owner - 1. Example: acting ruler with 5
        // fortresses against an owner with 3 gives (5 - 3) * 0.125 = 0.25. A negative difference
        // is clamped to 0.
        if (fort.Owner > 1)
        {
            int enemyForts = WorldController.Instance.GetRuler(fort.Owner - 1).Forts.Count;
            forceBalanceBonus = (ruler.Forts.Count - enemyForts);
            if (forceBalanceBonus < 0)
            {
                forceBalanceBonus = 0;
            }
            forceBalanceBonus *= 0.125f;
        }
        return power + forceBalanceBonus;
    }

    private static Fortress GetWeakestFortress(List<Fortress> forts)
    {
        if (forts.Count <= 0)
        {
            return null;
        }

        int weakest = 0;
        float power = GetFortressPower(forts[weakest]);
        for (int i = 1; i < forts.Count; ++i)
        {
            float currentPower = GetFortressPower(forts[i]);
            if (currentPower < power)
            {
                weakest = i;
                power = currentPower;
            }
            else if (currentPower == power)
            {
                if (AzureRNG.FlipCoin())
                {
                    weakest = i;
                    power = currentPower;
                }
            }
        }

        return forts[weakest];
    }

    /// <summary>
    /// Rebuilds buyableUnits from the unit catalogue, keeping category 0 and category 1 units, each
    /// at the ruler's current level for that ID. Category 1 units are limited by the last stage:
    /// none at stage 1, only ID 5 at stage 2, IDs 5, 6 and 7 at stage 3, and all of them at any
    /// other stage.
    /// </summary>
    private static void CacheBuyableUnits()
    {
        buyableUnits = new List<Character>();
        int common = 0;
        int special = 1;
        var common4BuyableUnits = ZenvonixData.UnitDictionary.Values.Where(unit => unit.Category == common || unit.Category == special);
        foreach (var unit in common4BuyableUnits)
        {
            if (unit.Category == special)
            {
                switch (Data.GetLastStage())
                {
                    case 1:
                        if (Data.GetLastStage() == 1)
                        {
                            continue;
                        }
                        break;
                    case 2:
                        if (unit.ID != 5)
                        {
                            continue;
                        }
                        break;
                    case 3:
                        if (unit.ID != 5 && unit.ID != 7 && unit.ID != 6)
                        {
                            continue;
                        }
                        break;
                }
            }
            buyableUnits.Add(new Character(unit.ID, ruler.GetCurrentUnitLevel(unit.ID)));
        }

        // At stage 13, ruler 2 also gets ID 23 as a buyable entry, built with the four-argument
        // Character constructor instead of the ruler's unit level.
        if (Data.GetLastStage() == 13)
        {
            if (ruler.RulerID == 2)
            {
                buyableUnits.Add(new Character(23, 5, 5, 5));
            }
        }
    }

    /// <summary>
    /// Builds a team of at most six units within a deploy-cost budget of 12, taking units from the
    /// ruler's stock or buying them through PickUnitOrBuy. heroCount is how many heroes the team
    /// should try to include. The returned list can be shorter than six; callers pad or fill the
    /// remaining slots with null.
    /// </summary>
    private static List<Character> ArrangeTeam(int heroCount)
    {
        if (buyableUnits == null)
        {
            CacheBuyableUnits();
        }
        // Before picking, each dead hero may be revived for half its revive cost. This needs that
        // half to be affordable, a 90% roll, and gold plus stone to stay non-negative after
        // subtracting the full cost. Only the half cost is then spent.
        if (heroCount > 0)
        {
            for (int i = 0; i < 2; ++i)
            {
                HeroPair hero = i == 0 ? ruler.Hero1 : ruler.Hero2;
                if (hero.IsDead())
                {
                    Resource revivalCost = hero.ReviveCost * 0.5f;
                    if (Resource.BiggerOrEqualThan(ruler.TotalResources, revivalCost))
                    {
                        if (AzureRNG.TryChance(90.0f))
                        {
                            Resource afterRevive = ruler.TotalResources - hero.ReviveCost;
                            if (afterRevive.stone + afterRevive.gold >= 0)
                            {
                                ruler.Revive(hero.heroID, false);
                                ruler.SpendResources(revivalCost);
                            }
                        }
                    }
                }
            }
        }

        ZenvonixAITeam favs = ZenvonixAIConstants.FAVORITES[ruler.FavoriteID];
        List<Character> team = new List<Character>();
        // Slots 0-1 draw the favorite front unit and want melee. Slots 2-3 draw a free hero while
        // heroes are still wanted, otherwise the favorite back unit, and want ranged. Slots 4-5
        // draw the reserve unit with melee or ranged picked by coin flip. The melee flag only
        // matters when PickUnitOrBuy has to fall back to a 2-star unit.
        int availableCost = 12;
        for (int i = 0; i < 6; ++i)
        {
            // Asked again on every slot, because picking a hero takes it out of the ruler's stock
            // and the other hero may then be the only free one; -1 means neither hero is held.
            int freeHeroID = GetFreeHeroID();
            bool willBuyHero = heroCount > 0 && freeHeroID > 0;
            bool willBuyMelee = i < 2;
            if (i > 3)
            {
                willBuyMelee = AzureRNG.FlipCoin();
            }
            Character pick = PickUnitOrBuy(i < 2 ? favs.GetFront() : i < 4 ? (willBuyHero ? freeHeroID : favs.GetBack()) : favs.GetReserve(), willBuyMelee);
            if (pick != null)
            {
                if (pick.ID == freeHeroID)
                {
                    --heroCount;
                }
                // A pick that does not fit the remaining budget goes back to the ruler's stock.
                // The slot is then refilled with a free hero when at least 4 cost remains,
                // otherwise with a random 2-star unit when at least 2 remains. Example: after
                // picks costing 3, 3 and 4, only 2 of the 12 remains, so a unit costing 3 is
                // returned and a 2-star unit is tried instead.
                if (availableCost >= pick.DeployCost)
                {
                    team.Add(pick);
                    availableCost -= pick.DeployCost;
                }
                else
                {
                    ruler.AddUnit(pick, false);
                    if (availableCost >= 4 && freeHeroID > 0)
                    {
                        --heroCount;
                        pick = PickUnitOrBuy(freeHeroID, willBuyMelee);
                        if (pick != null)
                        {
                            team.Add(pick);
                            availableCost -= pick.DeployCost;
                        }
                    }
                    else if (availableCost >= 2)
                    {
                        pick = PickUnitOrBuy(AzureRNG.FlipCoin() ? ZenvonixAIConstants.GetRanged2Star() : ZenvonixAIConstants.GetMelee2Star(), willBuyMelee);
                        if (pick != null)
                        {
                            team.Add(pick);
                            availableCost -= pick.DeployCost;
                        }
                        else
                        {
                            // Not even a 2-star unit could be taken or bought, so the rest of the
                            // slots stay empty.
                            break;
                        }
                    }
                }

            }
            else
            {
                // A null pick means the unit was neither in stock nor affordable, and team
                // building stops there.
                break;
            }
        }
        return team;
    }

    /// <summary>
    /// Fixed tutorial lineup: two units of ID 1 in the front slots, the two heroes in slots 2-3,
    /// and the last two slots empty, giving the six-entry list the attack request carries.
    /// </summary>
    private static List<Character> ArrangeTutorialTeam()
    {
        List<Character> team = new List<Character>();
        Character chara = ruler.PickUnit(1);
        team.Add(chara);
        chara = ruler.PickUnit(1);
        team.Add(chara);
        chara = ruler.PickUnit(ruler.Hero1ID);
        team.Add(chara);
        chara = ruler.PickUnit(ruler.Hero2ID);
        team.Add(chara);
        team.Add(null);
        team.Add(null);
        return team;
    }

    /// <summary>
    /// Takes a unit of the given ID from the ruler's stock and buys one when none is held. An ID
    /// that is not in buyableUnits is swapped for a random 2-star melee or ranged ID, depending on
    /// the melee flag. The result is null when the stock is empty and the ruler cannot afford the
    /// purchase.
    /// </summary>
    private static Character PickUnitOrBuy(int unitID, bool melee)
    {
        Character chara = ruler.PickUnit(unitID);
        if (chara == null)
        {
            bool needToBuy = false;
            for (int i = 0; i < buyableUnits.Count; ++i)
            {
                if (buyableUnits[i].ID == unitID)
                {
                    needToBuy = true;
                }
            }
            if (!needToBuy)
            {
                unitID = melee ? ZenvonixAIConstants.GetMelee2Star() : ZenvonixAIConstants.GetRanged2Star();
            }
            if (ruler.CanBuyUnit(unitID))
            {
                ruler.AddNewUnit(unitID);
                // The purchased unit is added to stock first and then picked, so the returned
                // instance leaves the stock the same way as one that was already held.
                ruler.SpendResources(ZenvonixConstants.UNIT_COST[unitID]);

                chara = ruler.PickUnit(unitID);
            }
        }
        return chara;
    }

    /// <summary>
    /// Returns the ID of a hero the ruler currently holds as a unit, chosen by coin flip when both
    /// are held, or -1 when neither is. ArrangeTeam treats any value above 0 as a usable hero.
    /// </summary>
    private static int GetFreeHeroID()
    {
        bool hasHero1 = ruler.HasUnit(ruler.Hero1ID);
        bool hasHero2 = ruler.HasUnit(ruler.Hero2ID);

        if (hasHero1 && hasHero2)
        {
            return AzureRNG.FlipCoin() ? ruler.Hero1ID : ruler.Hero2ID;
        }
        if (hasHero1)
        {
            return ruler.Hero1ID;
        }
        if (hasHero2)
        {
            return ruler.Hero2ID;
        }

        return -1;
    }

    /// <summary>
    /// Must come after CalculateFortressDistances and before TryAttack, TryAttackTutorial or
    /// AssignDefense, since it sets the shared ruler, the attack list and the buyable list those
    /// methods read.
    /// </summary>
    public static void BeginAI(Ruler ruler)
    {
        ZenvonixAI.ruler = ruler;
        attackables = ruler.GetAttackableFortress();
        CacheBuyableUnits();
    }

    /// <summary>
    /// Clears the per-turn state; afterwards TryAttack returns null straight away, while the other
    /// public entry points need BeginAI to be called again.
    /// </summary>
    public static void EndAI()
    {
        ruler = null;
        attackables = null;
        buyableUnits = null;
    }

    /// <summary>
    /// Plans one attack. It ranks targets, builds and arranges a team with one or two heroes, may
    /// spend resources upgrading that team, and then looks for the highest-ranked target the team
    /// can match. It returns the request, or null after putting the units back into stock.
    /// </summary>
    public static AttackRequest TryAttack()
    {
        if (ruler == null)
        {
            return null;
        }

        List<Fortress> possibleTargets = GetTargetFortresses();
        if (possibleTargets.Count <= 0)
        {
            return null;
        }

        int currentTarget = 0; // Always choose the best tier
        Fortress selectedFort = null;
        selectedFort = possibleTargets[currentTarget];

        float fortressPower = GetFortressPower(selectedFort);
        // With integer arguments UnityEngine.Random.Range excludes the upper bound, so the team
        // asks for 1 or 2 heroes.
        List<Character> units = ArrangeTeam(UnityEngine.Random.Range(1, 3)); // Order matters!
        AdjustOptimalFormation(units);
        Dictionary<int, int> unitCount = GetUnitsCount(units);

        // Upgrades are bought before unitsPower is measured, so a successful unit upgrade can
        // raise the power used in the target check below.
        TryPowerUp(selectedFort, unitCount);

        float unitsPower = GetUnitsPower(units, true); // Apply melee vs ranged penalty on unit
        bool canAttack = false;
        // Walks targets in priority order and stops at the first one whose defensive power the
        // team reaches. Whether the attack goes ahead is then a roll: a player fortress needs 90%
        // unless it is empty, an owner-0 fortress is always attacked, and any other ruler's
        // fortress needs 60% unless it is empty. If no target is weak enough, canAttack stays
        // false.
        for (; currentTarget < possibleTargets.Count; ++currentTarget)
        {
            selectedFort = possibleTargets[currentTarget];
            fortressPower = GetFortressPower(selectedFort);

            if (unitsPower >= fortressPower)
            {
                // Will not advance to tier below if it can attack tier above
                if (selectedFort.IsOwnedByPlayer)
                {
                    canAttack = selectedFort.IsEmpty ? true : AzureRNG.TryChance(90.0f);
                }
                else
                {
                    if (selectedFort.IsOwnedBy(0))
                    {
                        canAttack = true;
                    }
                    else
                    {
                        canAttack = (selectedFort.IsEmpty) ? true : AzureRNG.TryChance(60.0f);
                    }
                }
                break;
            }
        }

        // Greed!
        if (AzureRNG.TryChance(10.0f))
        {
            // The 10% override attacks a random target whatever the power comparison says, but
            // never with a team that has only empty slots.
            if (units.All(u => u == null))
            {
                return null;
            }
            canAttack = true;
            selectedFort = possibleTargets[UnityEngine.Random.Range(0, possibleTargets.Count)];
        }

        if (!canAttack)
        {
            // A declined attack hands every picked unit back to the ruler's stock, including any
            // bought while the team was being built.
            for (int i = 0; i < units.Count; ++i)
            {
                if (units[i] != null)
                {
                    ruler.AddUnit(units[i], false);
                }
            }
            return null;
        }
        else
        {
            AttackRequest ar = new AttackRequest();
            ar.attackingUnits = units;
            ar.attackerFort = null;
            ar.target = selectedFort;
            ar.isPlayerAttacking = false;
            ar.attackingRuler = ruler;
            ar.isPlayerInvolved = selectedFort.IsOwnedByPlayer;
            // The chosen target is removed from the turn's attackable list so the next TryAttack
            // call in the same turn ranks only the remaining fortresses.
            attackables.Remove(selectedFort);
            return ar;
        }
    }

    /// <summary>
    /// Tutorial attack: always sends the fixed tutorial team at a capital among the ranked targets.
    /// Because the loop keeps overwriting its choice, the capital picked is the last one in
    /// priority order.
    /// </summary>
    public static AttackRequest TryAttackTutorial()
    {
        List<Fortress> possibleTargets = GetTargetFortresses();
        Fortress selectedFort = null;

        for (int i = 0; i < possibleTargets.Count; ++i)
        {
            if (possibleTargets[i].IsCapital)
            {
                selectedFort = possibleTargets[i];
            }
        }

        List<Character> units = ArrangeTutorialTeam(); // Order matters!
        AttackRequest ar = new AttackRequest();
        ar.attackingUnits = units;
        ar.attackerFort = null;
        ar.target = selectedFort;
        ar.isPlayerAttacking = false;
        ar.attackingRuler = ruler;
        ar.isPlayerInvolved = selectedFort.IsOwnedByPlayer;
        attackables.Remove(selectedFort);
        return ar;
    }

    /// <summary>
    /// Counts units by ID across the ruler's stock plus the given team, skipping nulls. The counts
    /// feed TryPowerUp, where more copies of an ID make its upgrade look cheaper.
    /// </summary>
    private static Dictionary<int, int> GetUnitsCount(List<Character> chara)
    {
        Dictionary<int, int> unitCounts = new Dictionary<int, int>();
        List<Character> bannedUnits = new List<Character>(ruler.Units);
        for (int i = 0; i < chara.Count; ++i)
        {
            if (chara[i] != null)
            {
                bannedUnits.Add(chara[i]);
            }
        }
        for (int i = 0; i < bannedUnits.Count; ++i)
        {
            if (bannedUnits[i] == null)
            {
                continue;
            }
            int ID = bannedUnits[i].ID;
            if (unitCounts.ContainsKey(ID))
            {
                unitCounts[ID]++;
            }
            else
            {
                unitCounts.Add(ID, 1);
            }
        }

        return unitCounts;
    }

    /// <summary>
    /// Ranks attackable fortresses from most to least wanted by summing weighted terms. An empty
    /// capital adds 1,000,000,000, each fortress two steps past the would-be frontline adds
    /// 100,000,000, each hop from the ruler's capital subtracts 250,000, and each neighbor the
    /// ruler owns adds 250,000. The type value adds 100 per point and each neighbor of any owner
    /// adds 1. Example: frontline 5, distance 2, one owned neighbor, type value 4 and 3 neighbors
    /// give 500,000,000 - 500,000 + 250,000 + 400 + 3 = 499,750,403.
    /// </summary>
    private static List<Fortress> GetTargetFortresses()
    {
        List<Fortress> attackableForts = new List<Fortress>(attackables);
        if (attackableForts.Count <= 0)
        {
            return attackableForts;
        }

        Dictionary<FORTRESS_TYPE, int> typePriority = GetFortressTypeValueDictionary(ruler.Forts);

        int rulerID = ruler.RulerID;
        int[] priority = new int[attackableForts.Count];
        for (int i = 0; i < attackableForts.Count; ++i)
        {
            Fortress fort = attackableForts[i];
            priority[i] = fort.IsCapital && fort.IsEmpty ? 1000000000 : 0;
            priority[i] += GetFrontlineCountIfClaimed(fort) * 100000000;
            // Needs a recorded distance from this ruler's capital to every attackable fortress,
            // otherwise the dictionary lookup throws.
            priority[i] -= fortressDistances[fort][rulerID] * 250000;
            priority[i] += fort.GetNeighborCount(rulerID) * 250000;
            int valueModifier = typePriority[fort.type];
            priority[i] += valueModifier * 100;
            priority[i] += fort.GetNeighborCount();
        }
        Fortress[] forts = attackableForts.ToArray();
        // Array.Sort orders the fortresses by ascending priority and Reverse turns that into
        // descending order; fortresses with equal priority end up in no guaranteed order.
        Array.Sort(priority, forts);
        Array.Reverse(forts);
        return new List<Fortress>(forts);
    }

    /// <summary>
    /// Gives each fortress type a value for target ranking, based on how many gold and stone
    /// fortresses the ruler already holds. Strongholds get 4, special fortresses 2 and capitals 1.
    /// Gold and stone get 4 each when at least two of that type are held and 3 otherwise. Example:
    /// holding 1 gold and 3 stone fortresses gives gold 3 and stone 4.
    /// </summary>
    private static Dictionary<FORTRESS_TYPE, int> GetFortressTypeValueDictionary(List<Fortress> forts)
    {
        Dictionary<FORTRESS_TYPE, int> typeValue = new Dictionary<FORTRESS_TYPE, int>();
        int goldCount = 0;
        int stoneCount = 0;
        for (int i = 0; i < forts.Count; ++i)
        {
            if (forts[i].type == FORTRESS_TYPE.GOLD)
            {
                ++goldCount;
            }
            else if (forts[i].type == FORTRESS_TYPE.STONE)
            {
                ++stoneCount;
            }
        }

        int strongholdPriority = 4;
        int goldPriority = 4;
        int stonePriority = 4;
        int capitalPriority = 2;
        int specialPriority = 1;

        if (goldCount >= 2 && stoneCount >= 2)
        {
            goldPriority = 4;
            stonePriority = 4;
        }
        else if (goldCount < 2 && stoneCount < 2)
        {
            goldPriority = 3;
            stonePriority = 3;
        }
        else if (goldCount < 2)
        {
            goldPriority = 3;
            stonePriority = 4;
        }
        else if (stoneCount < 2)
        {
            goldPriority = 4;
            stonePriority = 3;
        }

        typeValue.Add(FORTRESS_TYPE.GOLD, goldPriority);
        typeValue.Add(FORTRESS_TYPE.STONE, stonePriority);
        typeValue.Add(FORTRESS_TYPE.SPECIAL, capitalPriority);
        typeValue.Add(FORTRESS_TYPE.CAPITAL, specialPriority);
        typeValue.Add(FORTRESS_TYPE.STRONGHOLD, strongholdPriority);

        return typeValue;
    }

    /// <summary>
    /// Counts how many fortresses lie two steps out if the given fortress were added to the ruler's
    /// holdings. frontLine1 gathers every non-owned neighbor of the combined set without
    /// duplicates, and frontLine2 gathers every non-owned neighbor of those. Because ownership is
    /// still checked against the real owner, the claimed fortress and frontLine1 members can appear
    /// in frontLine2 too.
    /// </summary>
    private static int GetFrontlineCountIfClaimed(Fortress claimed)
    {
        List<Fortress> forts = new List<Fortress>(ruler.Forts);
        forts.Add(claimed);

        List<Fortress> frontLine1 = new List<Fortress>();
        for (int i = 0; i < forts.Count; ++i)
        {
            for (int j = 0; j < forts[i].neighbors.Length; ++j)
            {
                Fortress neighbor = forts[i].neighbors[j];
                if (!neighbor.IsOwnedBy(ruler.RulerID) && !frontLine1.Contains(neighbor))
                {
                    frontLine1.Add(neighbor);
                }
            }
        }

        List<Fortress> frontLine2 = new List<Fortress>();
        for (int i = 0; i < frontLine1.Count; ++i)
        {
            for (int j = 0; j < frontLine1[i].neighbors.Length; ++j)
            {
                Fortress neighbor = frontLine1[i].neighbors[j];
                if (!neighbor.IsOwnedBy(ruler.RulerID) && !frontLine2.Contains(neighbor))
                {
                    frontLine2.Add(neighbor);
                }
            }
        }

        return frontLine2.Count;
    }

    /// <summary>
    /// Collects the ruler's own fortresses that border a fortress held by someone other than this
    /// ruler and owner 0; the Contains check keeps a fortress with several hostile neighbors from
    /// being listed twice.
    /// </summary>
    private static List<Fortress> GetUnsafeFortresses()
    {
        List<Fortress> unsafeForts = new List<Fortress>();
        List<Fortress> optimizedForts = ruler.Forts;
        for (int i = 0; i < optimizedForts.Count; ++i)
        {
            Fortress current = optimizedForts[i];
            for (int j = 0; j < current.neighbors.Length; ++j)
            {
                Fortress neighbor = current.neighbors[j];
                if (neighbor.Owner != 0 && neighbor.Owner != ruler.RulerID)
                {
                    if (!unsafeForts.Contains(current))
                    {
                        unsafeForts.Add(current);
                    }
                }
            }
        }

        return unsafeForts;
    }

    /// <summary>
    /// Reorders the given list in place from most to least important to defend. The capital adds
    /// 1,000,000, each neighbor the ruler owns adds 10,000, and each fortress level adds 100.
    /// Example: a level-3 non-capital with two owned neighbors scores 20,300.
    /// </summary>
    private static void SortUnsafeFortresses(List<Fortress> forts)
    {
        int[] importance = new int[forts.Count];
        for (int i = 0; i < forts.Count; ++i)
        {
            importance[i] = forts[i].IsCapital ? 1000000 : 0;
            importance[i] += forts[i].GetNeighborCount(ruler.RulerID) * 10000;
            importance[i] += forts[i].Level * 100;
        }
        Fortress[] fortressArray = forts.ToArray();
        Array.Sort(importance, fortressArray);
        Array.Reverse(fortressArray);
        forts.Clear();
        forts.AddRange(fortressArray);
    }

    private static int[] GetRequiredUnitAmount(int ownedUnitCount, List<Fortress> forts)
    {
        int[] requiredUnits = new int[forts.Count];

        int capitalIndex = -1;
        for (int i = 0; i < forts.Count; ++i)
        {
            if (forts[i].IsCapital)
            {
                capitalIndex = i;
                break;
            }
        }
        if (capitalIndex > -1)
        {
            Fortress temp = forts[0];
            forts[0] = forts[capitalIndex];
            forts[capitalIndex] = temp;
        }

        for (int i = 0; i < forts.Count; ++i)
        {
            if (forts[i].IsCapital)
            {
                requiredUnits[i] = 6;
                if (requiredUnits[i] > ownedUnitCount)
                {
                    requiredUnits[i] = ownedUnitCount;
                }
            }
            else
            {
                int n = forts.Count - i;
                int sum = n * (n + 1) / 2;
                requiredUnits[i] = (int)(((float)n) / sum * ownedUnitCount);
                if (requiredUnits[i] > 6)
                {
                    requiredUnits[i] = 6;
                }
            }
            ownedUnitCount -= requiredUnits[i];
        }

        return requiredUnits;
    }

    /// <summary>
    /// Defense phase: fills each threatened fortress with a freshly arranged team, most important
    /// first, then tries a few fortress upgrades and finally powers up the capital's garrison if
    /// the capital is threatened. Fortresses handled later draw from whatever stock and resources
    /// the earlier ones left.
    /// </summary>
    public static void AssignDefense()
    {
        List<Fortress> forts = GetUnsafeFortresses();
        SortUnsafeFortresses(forts);
        // The same hero count is used for every fortress: 2 when the capital is threatened, 1 when
        // more than one fortress is, and otherwise 0.
        int heroPriority = forts.Contains(ruler.Capital) ? 2 : forts.Count > 1 ? 1 : 0;
        for (int i = 0; i < forts.Count; ++i)
        {
            List<Character> units = ArrangeTeam(heroPriority);
            for (int j = 0; j < 6; ++j)
            {
                // All six slots are written, so any slot the team cannot fill is set to null
                // instead of keeping its previous unit.
                forts[i].AssignUnit(j < units.Count ? units[j] : null, j);
            }
        }

        // The number of upgrade attempts comes from AzureRNG.PickRandomIndex(3), and the loop
        // stops at the first attempt that finds nothing affordable.
        int maxUpgrades = AzureRNG.PickRandomIndex(3);
        for (int i = 0; i < maxUpgrades; ++i)
        {
            if (!TryUpgradeFortresses())
            {
                break;
            }
        }

        if (forts.Contains(ruler.Capital))
        {
            TryPowerUp(ruler.Capital, GetUnitsCount(ruler.Capital.Units));
        }
    }

    /// <summary>
    /// Rearranges a team in place into six slots. The list is first padded with nulls, and units
    /// keep their relative order within each type. Melee units go to slots 0, 1 and 4 and ranged
    /// units to slots 2, 3 and 5, with either type filling the other's slots when its own runs out.
    /// Example: three melee and one ranged unit fill slots 0, 1, 2 and 3 with melee, melee, ranged
    /// and melee, leaving 4 and 5 empty.
    /// </summary>
    public static void AdjustOptimalFormation(List<Character> units)
    {
        List<Character> meleeTeam = new List<Character>();
        List<Character> rangedTeam = new List<Character>();

        for (int i = units.Count; i < 6; ++i)
        {
            units.Add(null);
        }

        for (int i = 0; i < units.Count; ++i)
        {
            if (units[i] != null)
            {
                if (units[i].Type == WarriorTypes.Melee)
                {
                    meleeTeam.Add(units[i]);
                }
                else if (units[i].Type == WarriorTypes.Ranged)
                {
                    rangedTeam.Add(units[i]);
                }
            }
        }

        for (int i = 0; i < 6; ++i)
        {
            if (i < 2)
            {
                if (meleeTeam.Count > 0)
                {
                    units[i] = meleeTeam[0];
                    meleeTeam.RemoveAt(0);
                }
                else if (rangedTeam.Count > 0)
                {
                    units[i] = rangedTeam[0];
                    rangedTeam.RemoveAt(0);
                }
                else
                {
                    units[i] = null;
                }
            }
            else if (i < 4)
            {
                if (rangedTeam.Count > 0)
                {
                    units[i] = rangedTeam[0];
                    rangedTeam.RemoveAt(0);
                }
                else if (meleeTeam.Count > 0)
                {
                    units[i] = meleeTeam[0];
                    meleeTeam.RemoveAt(0);
                }
                else
                {
                    units[i] = null;
                }
            }
            else if (i < 5)
            {
                if (meleeTeam.Count > 0)
                {
                    units[i] = meleeTeam[0];
                    meleeTeam.RemoveAt(0);
                }
                else if (rangedTeam.Count > 0)
                {
                    units[i] = rangedTeam[0];
                    rangedTeam.RemoveAt(0);
                }
                else
                {
                    units[i] = null;
                }
            }
            else if (i < 6)
            {
                if (rangedTeam.Count > 0)
                {
                    units[i] = rangedTeam[0];
                    rangedTeam.RemoveAt(0);
                }
                else if (meleeTeam.Count > 0)
                {
                    units[i] = meleeTeam[0];
                    meleeTeam.RemoveAt(0);
                }
                else
                {
                    units[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Applies the six-slot arrangement directly to the fortress's own unit list.
    /// </summary>
    public static void AdjustOptimalFormation(Fortress fort)
    {
        AdjustOptimalFormation(fort.Units);
    }

    /// <summary>
    /// Measures a cost as the fraction of current holdings it would use, summed over gold and
    /// stone. Example: a 50 gold cost against 100 held and a 100 stone cost against 200 held gives
    /// 0.5 + 0.5 = 1.0. When a resource held is zero or less, that part counts 0 if the cost is
    /// also 0 and 2 otherwise, which on its own reaches the 2.0 cut-off the callers use.
    /// </summary>
    private static float GetRelativeCost(Resource cost)
    {
        Resource res = ruler.TotalResources;
        float goldRelativeCost = (res.gold <= 0) ? (cost.gold == 0 ? 0 : 2) : ((float)cost.gold) / res.gold;
        float stoneRelativeCost = (res.stone <= 0) ? (cost.stone == 0 ? 0 : 2) : ((float)cost.stone) / res.stone;
        float totalRelativeCost = goldRelativeCost + stoneRelativeCost;
        return totalRelativeCost;
    }

    private static bool TryUpgradeCapital()
    {
        if (ruler.Capital.IsLevelMaxed())
        {
            return false;
        }
        Resource res = ruler.TotalResources;
        Resource lvlUpCost = ZenvonixConstants.FORTRESS_UPGRADE_COST_FORTRESS[FORTRESS_TYPE.CAPITAL][ruler.Capital.Level];

        if (Resource.BiggerOrEqualThan(res, lvlUpCost))
        {
            ruler.Capital.LevelUp();
            ruler.SpendResources(lvlUpCost);
            return true;
        }

        return false;
    }

    private static bool TryUpgradeFort(List<Fortress> unsafeForts)
    {
        if (unsafeForts.Count == 0)
        {
            return false;
        }

        bool canUpgrade = Resource.BiggerOrEqualThan(ruler.TotalResources, MinimumSaving);
        if (unsafeForts.Contains(ruler.Capital))
        {
            canUpgrade = true;
        }
        if (!canUpgrade)
        {
            return false;
        }

        float[] priority = new float[unsafeForts.Count];
        Fortress[] fortArray = unsafeForts.ToArray();
        for (int i = 0; i < unsafeForts.Count; ++i)
        {
            Fortress fort = unsafeForts[i];
            if (fort.IsLevelMaxed())
            {
                priority[i] = 3;
                continue;
            }

            Resource lvlUpCost = fort.GetLevelUpCost();
            float relativeCost = GetRelativeCost(lvlUpCost);
            if (relativeCost <= 0)
            {
                priority[i] = 0.0f;
            }
            else
            {
                priority[i] = relativeCost;
            }
        }
        Array.Sort(priority, fortArray);
        if (priority[0] <= 2.0f)
        {
            Resource lvlUpCost = fortArray[0].GetLevelUpCost();
            fortArray[0].LevelUp();
            ruler.SpendResources(lvlUpCost);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Levels up one of the ruler's non-maxed fortresses whose cost it can currently afford, and
    /// returns false when there is none. Each candidate is scored as half its hop distance from the
    /// ruler's capital, times the sum of (gold / 160) * 0.5 and (stone / 160) * 0.5, where gold and
    /// stone are holdings plus that fortress's level-up cost.
    /// </summary>
    private static bool TryUpgradeFortresses()
    {
        Resource currRes = ruler.TotalResources;
        Fortress[] fortArray = ruler.Forts.Where(f => !f.IsLevelMaxed() && Resource.BiggerOrEqualThan(currRes, f.GetLevelUpCost())).ToArray();
        float[] priority = new float[fortArray.Length];
        for (int i = 0; i < fortArray.Length; ++i)
        {
            priority[i] = fortressDistances[fortArray[i]][ruler.RulerID];
            priority[i] *= 0.5f;

            Resource simulateAfterSpendLvlUp = ruler.TotalResources + fortArray[i].GetLevelUpCost();
            float goldRatio = (simulateAfterSpendLvlUp.gold / 160.0f) * 0.5f;
            float stoneRatio = (simulateAfterSpendLvlUp.stone / 160.0f) * 0.5f;

            // Example: distance 2 gives 1.0, and 160 gold with 320 stone gives 0.5 + 1.0 = 1.5, so
            // the score is 1.5. The capital has distance 0 and so always scores 0, which puts it
            // first after the ascending sort.
            priority[i] *= goldRatio + stoneRatio;
        }

        Array.Sort(priority, fortArray);
        if (fortArray != null && fortArray.Length > 0)
        {
            // The lowest score is upgraded, except that a 5% roll picks a random affordable
            // fortress instead.
            int upgradeIndex = AzureRNG.TryChance(5.0f) ? AzureRNG.PickRandomIndex(fortArray.Length) : 0;
            Resource lvlUpCost = fortArray[upgradeIndex].GetLevelUpCost();
            fortArray[upgradeIndex].LevelUp();
            ruler.SpendResources(lvlUpCost);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Upgrades one unit type from the counted IDs, choosing the cheapest upgrade relative to
    /// holdings. The check against MinimumSaving is waived when the target is a capital. Returns
    /// true when something was bought, so TryPowerUp repeats it until it fails.
    /// </summary>
    private static bool TryUpgradeUnit(Fortress target, Dictionary<int, int> unitCounts)
    {
        if (unitCounts.Count == 0)
        {
            return false;
        }

        bool canUpgrade = Resource.BiggerOrEqualThan(ruler.TotalResources, MinimumSaving);
        if (target.IsCapital)
        {
            canUpgrade = true;
        }
        if (!canUpgrade)
        {
            return false;
        }

        float[] upgradeValue = new float[unitCounts.Count];
        int[] unitIDs = new int[unitCounts.Count];
        int unitCount = 0;
        foreach (KeyValuePair<int, int> kvp in unitCounts)
        {
            int CID = kvp.Key;
            int cLevel = ruler.GetCurrentUnitLevel(CID);
            unitIDs[unitCount] = CID;
            bool isHero = ZenvonixData.UnitDictionary[CID].IsHero();
            // Heroes and IDs the ruler cannot upgrade get 3, which is above the 2.0 cut-off and so
            // never chosen.
            if (!ruler.CanUpgradeUnit(CID) || isHero)
            {
                upgradeValue[unitCount] = 3f;
                ++unitCount;
            }
            else
            {
                Resource uLvlUpCost = ZenvonixConstants.UNIT_UPGRADE_COST[CID][cLevel];
                float relativeValue = GetRelativeCost(uLvlUpCost);

                // The relative cost is divided by the number of copies counted, so IDs fielded
                // more often look cheaper. Example: relative cost 1.2 with 3 copies scores 0.4 and
                // beats a single copy at 0.9.
                upgradeValue[unitCount] = relativeValue <= 0 ? 0 : (relativeValue / kvp.Value);
                ++unitCount;
            }
        }
        Array.Sort(upgradeValue, unitIDs);
        if (upgradeValue[0] <= 2.0f)
        {
            // The cost is taken at the level before UpgradeUnit runs. The same purchase also
            // raises skill 1, and skill 2 when the unit has one.
            int CID = unitIDs[0];
            int cLevel = ruler.GetCurrentUnitLevel(CID);
            ruler.SpendResources(ZenvonixConstants.UNIT_UPGRADE_COST[CID][cLevel]);
            ruler.UpgradeUnit(CID);
            ruler.UpgradeSkill1(CID);
            if (ZenvonixData.UnitDictionary[CID].HasSkill2())
            {
                ruler.UpgradeSkill2(CID);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Spends on one kind of upgrade per call, chosen by coin flip: repeated unit upgrades for the
    /// counted IDs, or repeated hero upgrades. Each loop runs until its attempt buys nothing.
    /// </summary>
    private static void TryPowerUp(Fortress target, Dictionary<int, int> uCount)
    {
        bool upgradeUnit = AzureRNG.FlipCoin();
        if (upgradeUnit)
        {
            while (TryUpgradeUnit(target, uCount)) { }
        }
        else
        {
            while (TryUpgradeHero()) { }
        }
    }

    private static bool TryUpgradeUnitSkill(Dictionary<int, int> unitCounts)
    {
        KeyValuePair<int, float> value1 = TryUpgradeUnitSkill1(unitCounts);
        KeyValuePair<int, float> value2 = TryUpgradeUnitSkill2(unitCounts);
        KeyValuePair<int, float> selected = new KeyValuePair<int, float>(0, 3.0f);
        bool selected1 = false;
        if (value1.Value == value2.Value)
        {
            selected1 = AzureRNG.FlipCoin();
            selected = selected1 ? value1 : value2;
        }
        else
        {
            selected1 = value1.Value < value2.Value;
            selected = selected1 ? value1 : value2;
        }

        if (selected.Value <= 2.0f)
        {
            int upgradeID = selected.Key;
            int cLevel = selected1 ? ruler.GetCurrentSkill1Level(upgradeID) : ruler.GetCurrentSkill2Level(upgradeID);
            int skillIndex = selected1 ? ZenvonixData.UnitDictionary[upgradeID].Skill1 : ZenvonixData.UnitDictionary[upgradeID].Skill2;
            ruler.SpendResources(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][cLevel]);
            if (selected1)
            {
                ruler.UpgradeSkill1(upgradeID);
            }
            else
            {
                ruler.UpgradeSkill2(upgradeID);
            }
            return true;
        }
        return false;
    }
    private static KeyValuePair<int, float> TryUpgradeUnitSkill1(Dictionary<int, int> unitCounts)
    {
        if (unitCounts.Count == 0)
        {
            return new KeyValuePair<int, float>(0, 3);
        }
        bool canUpgrade = Resource.BiggerOrEqualThan(ruler.TotalResources, MinimumSaving);
        if (!canUpgrade)
        {
            return new KeyValuePair<int, float>(0, 3);
        }

        float[] upgradeValue = new float[unitCounts.Count];
        int[] unitIDs = new int[unitCounts.Count];
        int unitCount = 0;
        foreach (KeyValuePair<int, int> kvp in unitCounts)
        {
            int CID = kvp.Key;
            int cLevel = ruler.GetCurrentSkill1Level(CID);
            unitIDs[unitCount] = CID;
            bool isHero = ZenvonixData.UnitDictionary[CID].IsHero();
            if (isHero || !ruler.CanUpgradeSkill1(CID))
            {
                upgradeValue[unitCount] = 3f;
                ++unitCount;
            }
            else
            {
                int skillIndex = ZenvonixData.UnitDictionary[CID].Skill1;
                Resource uLvlUpCost = ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][cLevel];
                float relativeValue = GetRelativeCost(uLvlUpCost);
                upgradeValue[unitCount] = relativeValue <= 0 ? 0 : (relativeValue / kvp.Value);
                ++unitCount;
            }
        }

        Array.Sort(upgradeValue, unitIDs);
        return new KeyValuePair<int, float>(unitIDs[0], upgradeValue[0]);
    }

    private static KeyValuePair<int, float> TryUpgradeUnitSkill2(Dictionary<int, int> unitCounts)
    {
        if (unitCounts.Count == 0)
        {
            return new KeyValuePair<int, float>(0, 3);
        }

        bool canUpgrade = Resource.BiggerOrEqualThan(ruler.TotalResources, MinimumSaving);
        if (!canUpgrade)
        {
            return new KeyValuePair<int, float>(0, 3);
        }

        float[] upgradeValue = new float[unitCounts.Count];
        int[] unitIDs = new int[unitCounts.Count];
        int unitCount = 0;
        foreach (KeyValuePair<int, int> kvp in unitCounts)
        {
            int CID = kvp.Key;
            unitIDs[unitCount] = CID;
            bool isHero = ZenvonixData.UnitDictionary[CID].IsHero();
            if (isHero || !ruler.CanUpgradeSkill2(CID))
            {
                upgradeValue[unitCount] = 3f;
                ++unitCount;
            }
            else
            {
                int cLevel = ruler.GetCurrentSkill2Level(CID);
                int skillIndex = ZenvonixData.UnitDictionary[CID].Skill2;
                Resource uLvlUpCost = ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][cLevel];
                float relativeValue = GetRelativeCost(uLvlUpCost);
                upgradeValue[unitCount] = relativeValue <= 0 ? 0 : (relativeValue / kvp.Value);
                ++unitCount;
            }
        }

        Array.Sort(upgradeValue, unitIDs);
        return new KeyValuePair<int, float>(unitIDs[0], upgradeValue[0]);
    }

    /// <summary>
    /// Buys one level for whichever hero is cheaper relative to holdings, with a coin flip on a
    /// tie. A hero that cannot be upgraded keeps the value 3, so it is only chosen when the other
    /// hero is also above the 2.0 cut-off, in which case nothing is bought.
    /// </summary>
    private static bool TryUpgradeHero()
    {
        bool canUpgrade = Resource.BiggerOrEqualThan(ruler.TotalResources, MinimumSaving);
        if (!canUpgrade)
        {
            return false;
        }

        int hero1ID = ruler.Hero1ID;
        int hero1Level = ruler.GetCurrentUnitLevel(hero1ID);

        float hero1RelativeCost = 3;
        bool hero1CanUpgrade = ruler.CanUpgradeUnit(hero1ID);

        int hero2ID = ruler.Hero2ID;
        int hero2Level = ruler.GetCurrentUnitLevel(hero2ID);

        float hero2RelativeCost = 3;
        bool hero2CanUpgrade = ruler.CanUpgradeUnit(hero2ID);

        if (hero1CanUpgrade)
        {
            hero1RelativeCost = GetRelativeCost(ZenvonixConstants.UNIT_UPGRADE_COST[hero1ID][hero1Level]);
            hero1RelativeCost = hero1RelativeCost <= 0 ? 0 : hero1RelativeCost;
        }

        if (hero2CanUpgrade)
        {
            hero2RelativeCost = GetRelativeCost(ZenvonixConstants.UNIT_UPGRADE_COST[hero2ID][hero2Level]);
            hero2RelativeCost = hero2RelativeCost <= 0 ? 0 : hero2RelativeCost;
        }

        if (hero1RelativeCost <= 2.0f || hero2RelativeCost <= 2.0f)
        {
            int heroID = 0;
            int heroLevel = 0;
            if (hero1RelativeCost == hero2RelativeCost)
            {
                bool selected = AzureRNG.FlipCoin();
                heroID = selected ? hero1ID : hero2ID;
                heroLevel = selected ? hero1Level : hero2Level;
            }
            else if (hero1RelativeCost < hero2RelativeCost)
            {
                heroID = hero1ID;
                heroLevel = hero1Level;
            }
            else
            {
                heroID = hero2ID;
                heroLevel = hero2Level;
            }

            ruler.SpendResources(ZenvonixConstants.UNIT_UPGRADE_COST[heroID][heroLevel]);
            ruler.UpgradeUnit(heroID);
            return true;
        }

        return false;
    }

    private static bool TryUpgradeHeroSkill()
    {
        KeyValuePair<int, float> value1 = TryUpgradeHeroSkill1();
        KeyValuePair<int, float> value2 = TryUpgradeHeroSkill2();
        KeyValuePair<int, float> selected = new KeyValuePair<int, float>(0, 3.0f);
        bool selected1 = false;
        if (value1.Value == value2.Value)
        {
            selected1 = AzureRNG.FlipCoin();
            selected = selected1 ? value1 : value2;
        }
        else
        {
            selected1 = value1.Value < value2.Value;
            selected = selected1 ? value1 : value2;
        }

        if (selected.Value <= 2.0f)
        {
            int upgradeID = selected.Key;
            int cLevel = selected1 ? ruler.GetCurrentSkill1Level(upgradeID) : ruler.GetCurrentSkill2Level(upgradeID);
            int skillIndex = selected1 ? ZenvonixData.UnitDictionary[upgradeID].Skill1 : ZenvonixData.UnitDictionary[upgradeID].Skill2;
            ruler.SpendResources(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][cLevel]);
            if (selected1)
            {
                ruler.UpgradeSkill1(upgradeID);
            }
            else
            {
                ruler.UpgradeSkill2(upgradeID);
            }
            return true;
        }
        return false;
    }
    private static KeyValuePair<int, float> TryUpgradeHeroSkill1()
    {
        bool canUpgrade = Resource.BiggerOrEqualThan(ruler.TotalResources, MinimumSaving);
        if (!canUpgrade)
        {
            return new KeyValuePair<int, float>(0, 3);
        }

        int hero1ID = ruler.Hero1ID;
        int hero1Level = ruler.GetCurrentSkill1Level(hero1ID);
        float hero1RelativeCost = 3;
        bool hero1CanUpgrade = ruler.CanUpgradeSkill1(hero1ID) && !ruler.IsSkill1Maxed(hero1ID);

        int hero2ID = ruler.Hero2ID;
        int hero2Level = ruler.GetCurrentSkill1Level(hero2ID);
        float hero2RelativeCost = 3;
        bool hero2CanUpgrade = ruler.CanUpgradeSkill1(hero2ID) && !ruler.IsSkill1Maxed(hero2ID);

        if (hero1CanUpgrade)
        {
            int skillIndex = ZenvonixData.UnitDictionary[hero1ID].Skill1;
            hero1RelativeCost = GetRelativeCost(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][hero1Level]);
            hero1RelativeCost = hero1RelativeCost <= 0 ? 0 : hero1RelativeCost;
        }

        if (hero2CanUpgrade)
        {
            int skillIndex = ZenvonixData.UnitDictionary[hero2ID].Skill1;
            hero2RelativeCost = GetRelativeCost(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][hero2Level]);
            hero2RelativeCost = hero2RelativeCost <= 0 ? 0 : hero2RelativeCost;
        }

        if (hero1RelativeCost <= 2.0f || hero2RelativeCost <= 2.0f)
        {
            int heroID = 0;
            float heroCost = 0;
            if (hero1RelativeCost == hero2RelativeCost)
            {
                bool selected = AzureRNG.FlipCoin();
                heroID = selected ? hero1ID : hero2ID;
                heroCost = selected ? hero1RelativeCost : hero2RelativeCost;
            }
            else if (hero1RelativeCost < hero2RelativeCost)
            {
                heroID = hero1ID;
                heroCost = hero1RelativeCost;
            }
            else
            {
                heroID = hero2ID;
                heroCost = hero2RelativeCost;
            }

            return new KeyValuePair<int, float>(heroID, heroCost);
        }

        return new KeyValuePair<int, float>(0, 3);
    }

    private static KeyValuePair<int, float> TryUpgradeHeroSkill2()
    {
        bool canUpgrade = Resource.BiggerOrEqualThan(ruler.TotalResources, MinimumSaving);
        if (!canUpgrade)
        {
            return new KeyValuePair<int, float>(0, 3);
        }

        int hero1ID = ruler.Hero1ID;
        int hero1Level = ruler.GetCurrentSkill2Level(hero1ID);
        float hero1RelativeCost = 3;
        bool hero1CanUpgrade = ruler.CanUpgradeSkill2(hero1ID) && !ruler.IsSkill2Maxed(hero1ID);

        int hero2ID = ruler.Hero2ID;
        int hero2Level = ruler.GetCurrentSkill2Level(hero2ID);
        float hero2RelativeCost = 3;
        bool hero2CanUpgrade = ruler.CanUpgradeSkill2(hero2ID) && !ruler.IsSkill2Maxed(hero2ID);

        if (hero1CanUpgrade)
        {
            int skillIndex = ZenvonixData.UnitDictionary[hero1ID].Skill2;
            hero1RelativeCost = GetRelativeCost(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][hero1Level]);
            hero1RelativeCost = hero1RelativeCost <= 0 ? 0 : hero1RelativeCost;
        }

        if (hero2CanUpgrade)
        {
            int skillIndex = ZenvonixData.UnitDictionary[hero2ID].Skill2;
            hero2RelativeCost = GetRelativeCost(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillIndex][hero2Level]);
            hero2RelativeCost = hero2RelativeCost <= 0 ? 0 : hero2RelativeCost;
        }

        if (hero1RelativeCost <= 2.0f || hero2RelativeCost <= 2.0f)
        {
            int heroID = 0;
            float heroCost = 0;
            if (hero1RelativeCost == hero2RelativeCost)
            {
                bool selected = AzureRNG.FlipCoin();
                heroID = selected ? hero1ID : hero2ID;
                heroCost = selected ? hero1RelativeCost : hero2RelativeCost;
            }
            else if (hero1RelativeCost < hero2RelativeCost)
            {
                heroID = hero1ID;
                heroCost = hero1RelativeCost;
            }
            else
            {
                heroID = hero2ID;
                heroCost = hero2RelativeCost;
            }

            return new KeyValuePair<int, float>(heroID, heroCost);
        }

        return new KeyValuePair<int, float>(0, 3);
    }

    /// <summary>
    /// Settles an AI-only battle without running combat. Both sides' powers, with the melee
    /// penalty, get a random bonus and are turned into whole-number percentages of their sum. The
    /// larger percentage wins, and a tie goes to the defender. Example: 6 against 4 gives 60
    /// against 40, so the attacker wins.
    /// </summary>
    public static BattleResult SimulateAIBattle(AttackRequest req, int fortressIndex)
    {
        float attackPower = GetUnitsPower(req.attackingUnits, true);
        float fortressPower = GetUnitsPower(req.target.Units, true);

        int ourForts = req.attackingRuler.Forts.Count;
        int enemyForts = 0;
        // Fortress-count pressure uses owner - 1 for any owner above 0; owner 0 counts as holding
        // no fortresses. The attacker's bonus lies between 0 and a quarter of the fortress-count
        // difference, and the defender's between 0 and half the fortress level.
        if (req.target.Owner > 0)
        {
            enemyForts = WorldController.Instance.GetRuler(req.target.Owner - 1).Forts.Count;
        }
        attackPower += UnityEngine.Random.Range(0f, (ourForts - enemyForts) * 0.25f);
        fortressPower += UnityEngine.Random.Range(0f, 0.5f * req.target.Level);

        float powerSum = attackPower + fortressPower;
        // Casting to int drops the fraction, so 2 against 4 gives 33 and 66, which need not sum to
        // 100.
        attackPower = (int)((attackPower / powerSum) * 100);
        fortressPower = (int)((fortressPower / powerSum) * 100);

        BattleResult result = new BattleResult();
        result.isAttackerWin = attackPower > fortressPower;
        result.isAttackerRetreated = false;
        result.isDefenderRetreated = false;
        result.fortressIndex = fortressIndex;
        List<Character> atkDead = new List<Character>();
        List<Character> defDead = new List<Character>();
        List<Character> atkHeroDead = new List<Character>();
        List<Character> defHeroDead = new List<Character>();

        // The survivor lists are copies of the original slot lists; the dead are replaced by null
        // in place, so each list keeps its slot positions.
        List<Character> survivorAtk = new List<Character>(req.attackingUnits);
        List<Character> survivorDef = new List<Character>(req.target.Units);
        if (result.isAttackerWin)
        {
            // On a win one random attacker slot is spared, moved to the first occupied slot if the
            // random one was empty. Every defender dies.
            int atkAllSlots = UnityEngine.Random.Range(0, survivorAtk.Count);
            if (survivorAtk[atkAllSlots] == null)
            {
                for (int i = 0; i < survivorAtk.Count; ++i)
                {
                    if (survivorAtk[i] != null)
                    {
                        atkAllSlots = i;
                        break;
                    }
                }
            }
            for (int i = 0; i < survivorAtk.Count; ++i)
            {
                if (i == atkAllSlots)
                {
                    continue;
                }
                if (survivorAtk[i] == null)
                {
                    continue;
                }
                // The integer Range overload returns 0 to 99, so each other attacker dies when the
                // roll exceeds its side's percentage plus 20. Example: at 60%, rolls of 81 to 99
                // kill it, a 19% chance.
                float rand = UnityEngine.Random.Range(0, 100);
                if (rand > attackPower + 20.0f)
                {
                    atkDead.Add(survivorAtk[i]);
                    if (survivorAtk[i].IsHero)
                    {
                        atkHeroDead.Add(survivorAtk[i]);
                    }
                    survivorAtk[i] = null;
                }
            }
            for (int i = 0; i < survivorDef.Count; ++i)
            {
                if (survivorDef[i] == null)
                {
                    continue;
                }
                defDead.Add(survivorDef[i]);
                if (survivorDef[i].IsHero)
                {
                    defHeroDead.Add(survivorDef[i]);
                }
                survivorDef[i] = null;
            }
        }
        else
        {
            for (int i = 0; i < survivorAtk.Count; ++i)
            {
                if (survivorAtk[i] == null)
                {
                    continue;
                }
                atkDead.Add(survivorAtk[i]);
                if (survivorAtk[i].IsHero)
                {
                    atkHeroDead.Add(survivorAtk[i]);
                }
                survivorAtk[i] = null;
            }
            // On a loss every attacker dies, one defender is spared in the same way, and each
            // other defender dies when the roll exceeds the defender's percentage, without the
            // extra 20 the attackers get.
            int defAllSlot = UnityEngine.Random.Range(0, survivorDef.Count);
            if (survivorDef[defAllSlot] == null)
            {
                for (int i = 0; i < survivorDef.Count; ++i)
                {
                    if (survivorDef[i] != null)
                    {
                        defAllSlot = i;
                        break;
                    }
                }
            }
            for (int i = 0; i < survivorDef.Count; ++i)
            {
                if (i == defAllSlot)
                {
                    continue;
                }
                if (survivorDef[i] == null)
                {
                    continue;
                }
                float rand = UnityEngine.Random.Range(0, 100);
                if (rand > fortressPower)
                {
                    defDead.Add(survivorDef[i]);
                    if (survivorDef[i].IsHero)
                    {
                        defHeroDead.Add(survivorDef[i]);
                    }
                    survivorDef[i] = null;
                }
            }
        }

        result.killedAttackerHero = atkHeroDead;
        result.killedDefenderHero = defHeroDead;
        // Rewards are calculated from both sides' points of view, with the dead lists and the win
        // flag swapped, and saved together.
        BattleReward r1 = BattleRewardCalculator.CalculateRewards(req.target, atkDead, defDead, result.isAttackerWin, false);
        BattleReward r2 = BattleRewardCalculator.CalculateRewards(req.target, defDead, atkDead, !result.isAttackerWin, false);
        Data.SaveBattleRewards(r1, r2);
        result.survivorAttacker = survivorAtk;
        result.survivorDefender = survivorDef;

        return result;
    }
}
