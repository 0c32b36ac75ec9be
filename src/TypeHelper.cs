/*
 * String helpers for type names: a check for a trailing ']' and a mapping of "boolean" and
 * "String" to C# keywords.
 */
using UnityEngine;

public static class TypeHelper {
    public static bool IsArray(this string type)
    {
      // "[]" alone fails the length test, while "int[]" passes.
      if (type.Length > 2 && type[type.Length - 1] == ']')
      {
        return true;
      }
      return false;
    }

    public static string GetCSType(string UStype)
    {
      return UStype.Replace("boolean", "bool").Replace("String", "string");
    }
}
