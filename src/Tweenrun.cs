/*
 * Restarts the tweener from its reset state whenever Space is pressed.
 */
using UnityEngine;

public class Tweenrun : MonoBehaviour {
	
	public AzureTweener tweener;
	
	void Start () {
	
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Space)) {
			tweener.Reset();
			tweener.Tween();
		}
	}
}
