/*
 * Supplies a random player tip from a fixed, read-only list of nineteen strings; the loading
 * controller shows it on its tips label when a level starts loading.
 */
using UnityEngine;

public class LoadingTipsText : object
{

    /// <summary>
    /// Entries can be added or removed without other changes, since the index range is taken from
    /// tips.Length.
    /// </summary>
    private static readonly string[] tips = {
        "Player can only use a limited amount of items per battle",
        "You can purchase Heroes in the Store",
        "Heroes can wear equipment",
        "Identical equipment may be fused to get more powerful equipment",
        "You can unlock the Dungeon Mode by clearing some maps in Skirmish Mode",
        "Sometimes enemies will drop emeralds in battle",
        "Players can bring up to 6 Heroes in Dungeon Mode",
        "Higher title will grant a higher status bonus both for units and heroes",
        "You can get more heroes from Dungeon and PvP Mode",
        "You can collect free Emeralds and Sapphires by unlocking Achievements",
        "You can obtain random equipment from the Chest",
        "You can get a Duelist from Quest if you're lucky",
        "High level equipment has a lower chance of success during fusion",
        "There are bosses on certain waves in Dungeon Mode",
        "Using potions wisely will help you win the battle",
        "Some potions can only be obtained through Quests",
        "Leprechaun has 2 mysterious items to offer",
        "In Skirmish Mode, Leprechaun may offers you mysterious items",
        "You can trade Sapphires for Emeralds in the Store",
    };


    public static string GetRandomTips() {

        // The pick relies on AzureRNG.PickRandomIndex returning an index below tips.Length; any
        // other value would throw IndexOutOfRangeException.
        return tips[AzureRNG.PickRandomIndex(tips.Length)];
    }
}
