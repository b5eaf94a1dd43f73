// Stands in for the maker's AzureRRList: a weighted ("roulette") list for AzureRNG.GetWithChance.
using System.Collections.Generic;

public class AzureRRList
{
    internal readonly float[] weights;

    // Copies the weights, so later changes to the source list do not alter it.
    internal AzureRRList(List<float> weights) { this.weights = weights.ToArray(); }
}
