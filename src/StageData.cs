/*
 * Holds per-ruler stage setup (each ruler's fortresses and weapon rank) plus the map bounds and
 * parts. On Start it passes itself to the scene's WorldController through SetupWorld.
 */
using UnityEngine;

[System.Serializable]
public class RulerData {
    public Fortress[] fortresses;
    public int weaponRank = 1;
}

[AddComponentMenu("World/StageData")]
public class StageData : MonoBehaviour {
    public RulerData[] rulers;
    public Transform Map;
    public Transform topLeft;
    public Transform bottomRight;
    public GameObject[] MapParts;

    private WorldController world;

    public int RulerCount { get { return rulers.Length; } }

    private void Start () {
        world = FindObjectOfType<WorldController>();
        world.SetupWorld(this);
    }
}
