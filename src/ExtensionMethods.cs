using UnityEngine;

// The animation link and scroll parameter scripts import this namespace.
namespace ExtensionMethods
{
}

/// <summary>
/// Extension forms of the UtilityFunctions helpers of the same names. They are global so that the
/// scripts calling them need no import.
/// </summary>
public static class UtilityExtensions
{
    public static string GetID(this GameObject obj)
    {
        return UtilityFunctions.GetID(obj);
    }

    public static void SetLayer(this GameObject obj, int newLayer)
    {
        UtilityFunctions.SetLayer(obj, newLayer);
    }

    public static void ModifySingleColor(this Material src, int index, float newVal)
    {
        UtilityFunctions.ModifySingleColor(src, index, newVal);
    }

    public static bool IsAncestor(this Transform obj, Transform potentialAncestor)
    {
        return UtilityFunctions.IsAncestor(obj, potentialAncestor);
    }
}
