/*
 * Maps a skill's target type to one of four target animations and remembers the last one shown so
 * Hide can stop it; showing another type does not hide the previous one.
 */
using UnityEngine;

public class SkillTargetAnimationController : MonoBehaviour {
	public enum TARGET{
		ENEMIES, ALLIES, ROW, COLUMN
	}
	
	public SkillTargetAnimation allEnemies;
	public SkillTargetAnimation allAllies;
	public SkillTargetAnimation row;
	public SkillTargetAnimation column;
	
	/// <summary>
	/// Null until the first Show, so calling Hide before that does nothing.
	/// </summary>
	private SkillTargetAnimation lastSkill;

	// Use this for initialization
	void Start () {
	
	}
	
	public void Show(TARGET target) {
		switch (target) {
			case TARGET.ALLIES :
				allAllies.Show();
				lastSkill = allAllies;
				break;
				
			case TARGET.ENEMIES :
				allEnemies.Show();
				lastSkill = allEnemies;
				break;
				
			case TARGET.ROW :
				row.Show();
				lastSkill = row;
				break;
				
			case TARGET.COLUMN :
				column.Show();
				lastSkill = column;
				break;
		}
	}
	
	public void Hide() {
		if (lastSkill != null)
			lastSkill.Hide();
	}
}
