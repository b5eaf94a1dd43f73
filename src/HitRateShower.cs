/*
 * Places a hit-chance label above a target battle position and shows the selected character's
 * approximate hit percentage against that target.
 */
using UnityEngine;

public class HitRateShower : MonoBehaviour
{
	private const float yOffset = 65;
	public tk2dTextMesh font;
	public BattlePosition position;
	
	/// <summary>
	/// Static, so the one controller found by FindObjectOfType is shared by every instance.
	/// </summary>
	private static InGameInputController input;
	
	// Use this for initialization
	void Start () 
	{
		if(!font)
			font = GetComponent<tk2dTextMesh>();
	}
	
	private InGameInputController InGameController
	{
		get
		{
			if(!input)
				input = FindObjectOfType<InGameInputController>();
			return input;
		}
	}
	
	public void UpdateHitRate(BattlePosition position)
	{
		if(!position.Character.IsExist || position.Character.IsDead)
			return;
		
		this.position = position;
		Transform parent = transform.parent;
		// Temporarily parents the label to the target to place it 65 units above it in that local
		// space, then sets world z to 0 and restores the old parent, which keeps the world
		// position.
		transform.parent = position.transform;
		transform.localPosition = new Vector3(0, yOffset, 0);
		Vector3 tempPos = transform.position;
		tempPos.z = 0;
		transform.position = tempPos;
		transform.parent = parent;
		
		// Truncated toward zero and capped: 87.9 shows 87, and 120 shows 100.
		int attackSegment = (int)InGameController.SelectedCharacter.ApproxHit(position.Character);
		if(attackSegment >= 100)
			attackSegment = 100;
		
		Show("HIT: " + attackSegment + "%");
	}
	
	private void Show(string text)
	{
		if(renderer.enabled == false)
			renderer.enabled = true;
		
		font.text = text;
	}
}
