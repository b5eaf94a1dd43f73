using System.Collections.Generic;

/// <summary>
/// Heroes first, so the AI's reorganize brings them to the lowest slots.
/// </summary>
public class IngameCharacterHeroComparer : IComparer<InGameCharacter>
{
    public int Compare(InGameCharacter a, InGameCharacter b)
    {
        return b.BaseChar.IsHero.CompareTo(a.BaseChar.IsHero);
    }
}
