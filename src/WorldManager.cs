/*
 * Finds the WorldController once in Awake and shares it statically with every subclass.
 */
using UnityEngine;

public class WorldManager : MonoBehaviour {

	protected static WorldController world;

	protected virtual void Awake() {
		if(!world)
			world = FindObjectOfType<WorldController>();
	}

	protected virtual void Start() {
	}
}
