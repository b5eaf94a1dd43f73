using System.Collections.Generic;

/// <summary>
/// Healthiest first, so the AI's reorganize puts the weakest unit at the end of its slot list.
/// </summary>
public class IngameCharacterHealthComparer : IComparer<InGameCharacter>
{
    public int Compare(InGameCharacter a, InGameCharacter b)
    {
        return b.Health.CompareTo(a.Health);
    }
}
