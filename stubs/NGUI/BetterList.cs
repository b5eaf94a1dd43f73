// Stands in for NGUI's BetterList<T>: a growable list with a size.
using System.Collections.Generic;

public class BetterList<T>
{
    readonly List<T> items = new List<T>();

    public int size { get { return items.Count; } }
    public T this[int i] { get { return items[i]; } set { items[i] = value; } }

    public void Add(T item) { items.Add(item); }
}
