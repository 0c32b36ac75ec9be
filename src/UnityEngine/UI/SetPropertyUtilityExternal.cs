/*
 * Assigns a new value to a property's field only when it differs, and returns whether it changed.
 * The setters in these files use the result to call SetDirty only on a real change.
 */
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public static class SetPropertyUtilityExternal
    {
        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            // Channels are compared exactly, so any difference in a float counts as a change.
            if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
                return false;

            currentValue = newValue;
            return true;
        }

        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            if (currentValue.Equals(newValue))
                return false;

            currentValue = newValue;
            return true;
        }

        public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
        {
            // Two nulls count as equal. A null current value with a non-null new one is a change;
            // otherwise the current value's Equals decides.
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
                return false;

            currentValue = newValue;
            return true;
        }
    }
}
