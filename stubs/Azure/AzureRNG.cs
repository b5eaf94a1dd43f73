// Stands in for the maker's AzureRNG: random picks and percent chances drawn from UnityEngine.Random.
using System.Collections.Generic;

public static class AzureRNG
{
    public static int PickRandomIndex(int count) { return UnityEngine.Random.Range(0, count); }

    public static bool FlipCoin() { return UnityEngine.Random.Range(0, 2) == 0; }

    // percent may lie outside 0..100: below 0 never, 100 and above always.
    public static bool TryChance(float percent) { return UnityEngine.Random.Range(0f, 100f) < percent; }

    public static AzureRRList MakeRRList(List<float> weights) { return new AzureRRList(weights); }

    // An index of the list, each drawn in proportion to its weight.
    public static int GetWithChance(AzureRRList list)
    {
        float[] w = list.weights;
        float total = 0f;
        foreach (float x in w) total += x;
        float r = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < w.Length; i++)
        {
            r -= w[i];
            if (r < 0f) return i;
        }
        return w.Length - 1;
    }
}
