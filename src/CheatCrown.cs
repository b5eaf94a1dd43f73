using UnityEngine;

public class CheatCrown : MonoBehaviour
{
  private WorldController world;

  // Use this for initialization
  private void Start()
  {
    world = FindObjectOfType<WorldController>();
  }

  // On mouse click
  private void OnClick()
  {
    // Each click adds 50 crowns to the current ruler. The world is looked up once, in Start.
    world.GetCurrentRuler().Crown += 50;
  }
}
