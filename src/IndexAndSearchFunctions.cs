using System.Collections.Generic;
using AssetList;

/// <summary>
/// Searches the course topics by name. TODO(course list issue): index.
/// </summary>
public class IndexAndSearchFunctions : Singleton<IndexAndSearchFunctions>
{
    public void Load() { }

    public List<AssetListObject> Search(string query)
    {
        return new List<AssetListObject>();
    }
}
