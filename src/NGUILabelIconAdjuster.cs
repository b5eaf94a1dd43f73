/*
 * A Unity component that keeps an array of NGUI UIWidget references.
 */
using UnityEngine;

public class NGUILabelIconAdjuster : MonoBehaviour
{
    private UIWidget[] childs;

    void Start()
    {
        
    }

    private void Adjust()
    {
        
    }
}
