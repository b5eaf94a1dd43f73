// Scene BattleSimulator and the prefab Prefabs/HealthBarFrame.
using UnityEngine;

public static partial class SceneTable
{
	static void RegisterBattle()
	{
	}
}
