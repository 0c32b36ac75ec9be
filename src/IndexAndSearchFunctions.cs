using System;
using System.Collections.Generic;
using System.Linq;
using AssetList;

/// <summary>
/// Finds course topics by name: Load indexes the chapters of the course list, and Search gives the
/// chapters whose name holds every word of the query, in course order.
/// </summary>
public class IndexAndSearchFunctions : Singleton<IndexAndSearchFunctions>
{
    private readonly List<KeyValuePair<string, Chapter>> index = new List<KeyValuePair<string, Chapter>>();

    public void Load()
    {
        index.Clear();
        foreach (Chapter chapter in Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course).OfType<Chapter>())
        {
            index.Add(new KeyValuePair<string, Chapter>(chapter.name.ToLowerInvariant(), chapter));
        }
    }

    /// <summary>
    /// A query with no words gives the course list itself.
    /// </summary>
    public List<AssetListObject> Search(string query)
    {
        string[] words = query.ToLowerInvariant().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course);
        }
        return index.Where(e => words.All(w => e.Key.Contains(w))).Select(e => (AssetListObject)e.Value).ToList();
    }
}
