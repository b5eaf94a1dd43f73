/// <summary>
/// Target modes of a skill or item (EffectData.Target): the ids of SkillResolver.CalculateTargets
/// and of "DB - TargetDictionary", whose name for each follows as a comment. The names are an older
/// set; HandPointersController shows a single pointer on the user for RANDOM, the "Self" mode.
/// </summary>
public static class INGAME_TARGET
{
	public const int RANDOM = 1;			// "Self"
	public const int ALLIES = 2;			// "Allies"
	public const int ENEMY_NEAR = 3;		// "1 enemy"
	public const int ENEMIES = 4;			// "2 enemies" (every enemy)
	public const int ENEMY_SPLASH = 5;		// "Around" (a row)
	public const int SELF_ALLIES = 6;		// "1 ally"
	public const int ENEMY_LOWER_AGI = 7;	// "Random" (three picks)
	public const int ENEMY_FAR = 8;			// "Behind" (a column)
}
