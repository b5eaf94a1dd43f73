// Scene WorldMap1 and the prefab Stages/Stage<N>.
using UnityEngine;

public static partial class SceneTable
{
	static void RegisterWorld()
	{
	}
}
