/*
 * Holds a jewel count, a gp count and an array of box ids, and converts them to and from text
 * where ∞ separates the three parts and º separates box ids; Parse reads what ToString writes.
 */
using UnityEngine;
using System;

public class CampaignReward
{
    int jewel;
    int gp;
    int[] boxes;

    public CampaignReward(int jewel, int gp) {
        this.jewel = jewel;
        this.gp = gp;
        boxes = new int[0];
    }

    public CampaignReward(int jewel, int gp, int[] boxes)
    {
        this.jewel = jewel;
        this.gp = gp;
        this.boxes = boxes;
    }

    public int Jewel { get { return jewel; } set { jewel = value; } }
    public int GP { get { return gp; } set { gp = value; } }
    public int[] Boxes { get {return boxes; }}

    public override string ToString()
    {
        //Format: "jewels∞gp∞box1ºbox2º..."
        string boxReward = jewel + "∞" + gp + "∞";

        // Joins the box ids with º and no trailing separator, so jewel 5, gp 10 and boxes {3, 7}
        // give "5∞10∞3º7"; with no boxes the text ends in ∞, which Parse reads back as an empty
        // array.
        for (int i = 0; i < boxes.Length; i++) {
            boxReward += boxes[i].ToString();
            if (i < boxes.Length - 1) {
                boxReward += "º";
            }
        }


        return boxReward;
    }

    public static CampaignReward Parse(string s)
    {
        //Format: "jewels∞gp∞box1ºbox2º..."
        try
        {
            string[] raw = s.Split('∞');
            char[] quaver = {'º'};
            string[] box = raw[2].Split(quaver, StringSplitOptions.RemoveEmptyEntries);
            int[] boxes = new int[0];
            if (box != null) {
                boxes = new int[box.Length];
                for (int i = 0; i < box.Length; i++)
                {
                    boxes[i] = int.Parse(box[i]);
                }
            }

            CampaignReward reward = new CampaignReward(int.Parse(raw[0]), int.Parse(raw[1]), boxes);
            return reward;
        } catch{
            // A null string, fewer than three parts or any non-numeric field makes Parse return
            // null rather than throw.
            return null;
        }
        
    }



}
