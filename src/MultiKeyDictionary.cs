/*
 * A two-level dictionary whose indexer creates and stores an empty inner dictionary for an unseen
 * outer key, while ContainsKey(key1, key2) checks both levels without adding anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiKeyDictionary<T1,T2,T3> : Dictionary<T1,Dictionary<T2,T3>>
{
    public MultiKeyDictionary() : base() { }

    /// <summary>
    /// Hides the base indexer rather than overriding it.
    /// </summary>
    public new Dictionary<T2,T3> this[T1 key]{
        get{
            if(!base.ContainsKey(key))
                base.Add(key, new Dictionary<T2, T3>());
            Dictionary<T2,T3> inner;
            base.TryGetValue(key, out inner);
            return inner;
        }
    }

    public bool ContainsKey(T1 key1,T2 key2)
    {
        Dictionary<T2,T3> inner;
        base.TryGetValue(key1,out inner);
        if(inner == null)
            return false;
        return inner.ContainsKey(key2);
    }
}
