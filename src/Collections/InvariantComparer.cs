/*
 * Orders two objects with culture-independent rules when both are strings, using the invariant
 * culture's CompareInfo. Any other pair goes to Comparer.Default, whose ordering depends on the
 * current culture.
 */
using System;
using System.Collections;
using System.Globalization;

namespace CALNOREN.Collections
{
    internal class InvariantComparer : IComparer
    {
        internal static readonly InvariantComparer Default = new InvariantComparer();

        private CompareInfo m_compareInfo = CultureInfo.InvariantCulture.CompareInfo;

        internal InvariantComparer()
        {
        }

        public int Compare(object a, object b)
        {
            String strA = a as String;
            String strB = b as String;
            if (strA != null && strB != null)
            {
                return m_compareInfo.Compare(strA, strB);
            }

            return Comparer.Default.Compare(a, b);
        }
    }
}
