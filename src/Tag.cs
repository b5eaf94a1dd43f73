/*
 * Holds the markers that separate parts of serialized game data. Each marker appears twice: as a
 * one-element string array for String.Split(string[], StringSplitOptions), and as a const string
 * for concatenation or other places that need a constant. Writers such as BattleResult.ToString
 * take element [0] of the array, so each array and its const must hold the same text.
 */
using UnityEngine;

public class Tag 
{
	public Tag()
	{
	}
	// Complex Data Separator
	public static readonly string[] CharacterSeparator = new string[]{"</ch>"};
	public static readonly string[] RulerSeparator = new string[]{"</ru>"};
	public static readonly string[] FortressSeparator = new string[]{"</fo>"};
	public static readonly string[] ItemSeparator = new string[] {"</it>"};
	/// <summary>
	/// Every key-value separator is '|', the same character Character.ToString puts between its
	/// fields.
	/// </summary>
	public static readonly string[] ItemKeyValueSeparator = new string[] {"|"};
	
	public static readonly string[] UpgradeSepataror = new string[] { "</up>" };
	public static readonly string[] UpgradeKeyValueSeparator = new string[] {"|"};

	public static readonly string[] Skill1Separator = new string[] { "</s1>" };
	public static readonly string[] Skill1KeyValueSeparator = new string[] {"|"};
	public static readonly string[] Skill2Separator = new string[] { "</s2>" };
	public static readonly string[] Skill2KeyValueSeparator = new string[] {"|"};

	public static readonly string[] UnlockedSeparator = new string[] { "</ul>" };
	public static readonly string[] UnlockedKeyValueSeparator = new string[] {"|"};
	
	public static readonly string[] QuestSeparator = new string[] { "</q>" };
	public static readonly string[] QuestKeyValueSeparator = new string[] {"|"};

	
	public static readonly string[] FavoriteSeparator = new string[] { "</f>" };
	public static readonly string[] FavoriteKeyValueSeparator = new string[] {"|"};

	/// <summary>
	/// A char array, matching the String.Split(params char[]) overload rather than the string-array
	/// form used above.
	/// </summary>
	public static readonly char[] AttackableFortSeparator = new char[] {','};

	public const string Character = "</ch>";
	public const string Ruler = "</ru>";
	public const string Fortress = "</fo>";
	public const string Item = "</it>";
	public const string ItemKeyValue = "|";
	public const string Upgrade = "</up>";
	public const string UpgradeKeyValue = "|";
	public const string Skill1 = "</s1>";
	public const string Skill1KeyValue = "|";
	public const string Skill2 = "</s2>";
	public const string Skill2KeyValue = "|";
	public const string Unlocked = "</ul>";
	public const string UnlockedKeyValue = "|";
	public const string Quest = "</q>";
	public const string QuestKeyValue = "|";
	public const string Favorite = "</f>";
	public const string FavoriteKeyValue = "|";
}
