using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Helper methods for enumeration types.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Gets the values of the constants in a specified enumeration.
        /// </summary>
        /// <param name="enumType">The enumeration type.</param>
        /// <returns>The boxed values of the enumeration, in the order they are declared.</returns>
        public static Collection<object> GetValues(Type enumType)
        {
            Collection<object> values = new Collection<object>();

            // Silverlight has no Enum.GetValues, so the values are read from the public static
            // fields that the compiler emits for each constant.
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                values.Add(field.GetValue(null));
            }

            return values;
        }
    }
}
