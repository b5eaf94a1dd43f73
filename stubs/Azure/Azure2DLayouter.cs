// Stands in for the maker's Azure2DLayouter: places items in centred rows.
using System.Collections.Generic;
using UnityEngine;

public class Azure2DLayouter : MonoBehaviour
{
    public int perRow = 5;
    public float spacingX = 60f;
    public float spacingY = 60f;

    // Lays out the active children.
    public void ApplyLayout()
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf) items.Add(child);
        }
        ApplyLayout(items, perRow);
    }

    public void ApplyLayout(List<Transform> items, int perRow)
    {
        for (int i = 0; i < items.Count; i++)
        {
            int row = i / perRow;
            int inRow = System.Math.Min(perRow, items.Count - row * perRow);
            float x = (i % perRow - (inRow - 1) / 2f) * spacingX;
            items[i].localPosition = new Vector3(x, -row * spacingY, items[i].localPosition.z);
        }
    }
}
