/// <summary>
/// Holds one skill use: per-target arrays indexed like Targets, plus the user, skill name, target
/// code and whether any ailment landed. The constructor sets every field to null, empty, zero or
/// false.
/// </summary>
public class SkillResult
{
	public InGameCharacter User;

	public InGameCharacter[] Targets;

	public string[] Texts;

	public string SkillName;

	public bool[] IsAffectedBySkill;

	public bool[] IsHit;

	public int[] Damages;

	public int TargetID;

	public bool IsAilments;

	public SkillResult ()
	{
		this.User = null;
		this.Targets = null;
		this.Texts = null;
		this.SkillName = string.Empty;
		this.TargetID = 0;
		this.IsAffectedBySkill = null;
		this.IsHit = null;
		this.Damages = null;
		this.IsAilments = false;
	}
}
