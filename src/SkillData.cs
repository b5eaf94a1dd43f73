/// <summary>
/// One row of "DB - SkillDB". Effects and EffectsBack are indexed [level - 1][effect]; Effects
/// applies to targets at range 0, EffectsBack to the others.
/// </summary>
public class SkillData
{
	public int ID;
	public string Name;
	public string Description;
	public int APCost;
	public int HPCost;
	public bool isHPPercentage;
	public bool CanMiss;
	public EffectData[][] Effects;
	public EffectData[][] EffectsBack;
}
