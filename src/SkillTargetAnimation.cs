/*
 * Base component with empty virtual Start, Show and Hide for subclasses to override.
 */
using UnityEngine;

public class SkillTargetAnimation : MonoBehaviour 
{
	protected virtual void Start() 
	{
	}

	public virtual void Show()
	{
	}

	public virtual void Hide()
	{
	}
}
