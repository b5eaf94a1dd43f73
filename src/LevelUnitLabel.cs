/*
 * Floating label showing a fortress's level, its count of filled unit slots and a frame tinted by
 * owner, placed below the fortress by reparenting to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUnitLabel : MonoBehaviour
{
    public UILabel level;
    public UILabel unit;
    public UISprite frame;
    public UIPanel panel;

    /// <summary>
    /// Keyed by owner number 0 to 4; Show throws for an owner outside that range.
    /// </summary>
    static readonly Dictionary<int, Color> colors = new Dictionary<int, Color>() 
    { 
        {0, new Color(0.34f, 0.34f, 0.34f, 1.0f)}, //Neutral
        {1, new Color(0.175f, 0.32f, 0.765f, 1.0f)}, //Blue
        {2, new Color(0.88f, 0.00f, 0.00f, 1.0f)}, //Red
        {3, new Color(0.00f, 0.75f, 0.00f, 1f)}, //Green
        {4, new Color(0.75f, 0.75f, 0.1f, 1f)}, //Yellow
    };

	void Start ()
    {
	}
	
    public void Show(Fortress fort)
    {
        transform.parent = fort.transform;
        transform.localPosition = new Vector3(0f, -40f, -5f);

        panel.gameObject.SetActive(true);

        level.text = "LEVEL " + fort.Level;

        int count = 0;

        // Empty slots are null entries, so only filled ones are counted.
        for (int i = 0; i < fort.Units.Count; i++)
        {
            if (fort.Units[i] != null)
            {
                count++;
            }
        }

        unit.text = count.ToString();
        frame.color = colors[fort.Owner];
    }

    public void Hide()
    {
        panel.gameObject.SetActive(false);
    }
}
