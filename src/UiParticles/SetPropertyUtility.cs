#region

using UnityEngine;

#endregion

namespace UiParticles
{
    /// <summary>
    ///     Supporting code for some properties/fields
    /// </summary>
    internal static class SetPropertyUtility
    {
        /// <summary>
        ///     Method used set a struct field.
        /// </summary>
        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            // Returns true only on a real change, so callers can skip work when the value is the
            // same.
            if (currentValue.r == newValue.r
                && currentValue.g == newValue.g
                && currentValue.b == newValue.b
                && currentValue.a == newValue.a)
                return false;
            currentValue = newValue;
            return true;
        }

        /// <summary>
        ///     Method used set a struct field.
        /// </summary>
        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            // Change is decided by the struct's Equals.
            if (currentValue.Equals(newValue))
                return false;
            currentValue = newValue;
            return true;
        }

        /// <summary>
        ///     Method used set a class field.
        /// </summary>
        public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
        {
            // Two nulls count as equal; null to non-null and back both count as a change.
            if ((currentValue == null && newValue == null) || currentValue != null && currentValue.Equals(newValue))
                return false;
            currentValue = newValue;
            return true;
        }
    }
}
