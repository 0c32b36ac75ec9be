/*
 * Wraps a list or dictionary so callers can swap in a fresh, empty working collection and later
 * fall back to the original. The base class creates one core collection and points current at it.
 * Split redirects current to a new empty collection. Clear empties that split collection and
 * points current back at core. ReplacementList sends every read and write to current only, while
 * ReplacementDict also consults core on lookups, and ExceptionCollection builds groups of scene
 * objects found by name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Used to keep track of collections that can temporarily serve as "blank canvases" 
/// </summary>
public abstract class ReplacementCollection<T, TSubtype> where T : ICollection<TSubtype>, IEnumerable<TSubtype>, new()
{
    /// <summary>
    /// Collection that all reads and writes go to; it is core until Split is called.
    /// </summary>
    protected T current;
    protected T core;

    public ReplacementCollection()
    {
        core = new T();
        current = core;
    }

    public int Count
    {
        get
        {
            return current.Count;
        }
    }

    /// <summary>
    /// Calling Split twice drops the first split collection without clearing it; core keeps its
    /// contents throughout.
    /// </summary>
    public void Split()
    {
        current = new T();
    }

    public IEnumerator<TSubtype> GetEnumerator()
    {
        return current.GetEnumerator();
    }

    /// <summary>
    /// Clears the collection and returns it back to the singleton (or "core") collection
    /// </summary>
    public void Clear()
    {
        // When current is still core nothing happens, so Clear never empties core itself.
        if(!current.Equals(core)) //Reference return types used here, this checks for reference match
        {
            current.Clear();
            current = core;
        }
    }
}

public class ReplacementList<T> : ReplacementCollection<List<T>, T>
{ 

    public T this[int index]
    {
        get
        {
            return current[index];
        }
        set
        {
            current[index] = value;
        }
    }

    public void Add(T item)
    {
        current.Add(item);
    }

    public void AddRange(IEnumerable<T> collection)
    {
        current.AddRange(collection);
    }
}

public class ReplacementDict<T, R> : ReplacementCollection<Dictionary<T, R>, KeyValuePair<T, R>>
{
    /// <summary>
    /// Looks in current first and falls back to core; a key missing from both throws
    /// KeyNotFoundException from the core lookup.
    /// </summary>
    public R this[T index]
    {
        get
        {
            try
            {
                return current[index];
            }
            catch(KeyNotFoundException)
            {
                return core[index];
            }
        }
    }

    public void Add(T key, R value)
    {
        current.Add(key, value);
    }

    /// <summary>
    /// An equal value under an existing key is ignored. Only current is checked, so a key held only
    /// by core is still added to a split collection.
    /// </summary>
    public void AddWithCheck(T key, R value)
    {
        if (!current.ContainsKey(key))
        {
            current.Add(key, value);
        }
        else if(!current[key].Equals(value))
        {
            throw new Exception("Trying to add the same key twice with different values!");
        }
    }

    public bool ContainsKey(T key)
    {
        return current.ContainsKey(key) || core.ContainsKey(key);
    }

    public bool TryGetValue(T key, out R value)
    {
        return current.TryGetValue(key, out value) || core.TryGetValue(key, out value);
    }
}

public class ExceptionCollection : ReplacementList<List<GameObject>>
{
    /// <summary>
    /// Adds the object's direct children as one group. A name that finds nothing is skipped
    /// silently, and an object with 0 or 1 child only logs a warning.
    /// </summary>
    public void AddGroup(string objName)
    {
        GameObject go = GameObject.Find(objName);
        
        if(go != null)
        {
            if(go.transform.childCount > 1)
            {
                List<GameObject> subgroup = new List<GameObject>();

                for (int i = 0; i < go.transform.childCount; i++)
                {
                    subgroup.Add(go.transform.GetChild(i).gameObject);
                }
                Add(subgroup);
            } else
            {
                Debug.LogWarning(objName + " has fewer than 2 children.  Exception here is unneeded.");
            }
        }
    }

    /// <summary>
    /// Names that find no object are dropped, and the group is added even when it ends up empty.
    /// </summary>
    public void AddList(List<string> objNames)
    {
        List<GameObject> gos = new List<GameObject>();

        foreach(string objName in objNames)
        {
            GameObject go = GameObject.Find(objName);

            if(go != null)
            {
                gos.Add(go);
            }
        }
        Add(gos);
    }
}
