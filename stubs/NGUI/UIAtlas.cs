// Stands in for NGUI's UIAtlas: a material and the names of the sprites packed in it.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<string> spriteNames = new List<string>();

    public BetterList<string> GetListOfSprites()
    {
        var list = new BetterList<string>();
        foreach (string name in spriteNames) list.Add(name);
        return list;
    }
}
