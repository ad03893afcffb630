using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Represents a collection of <see cref="CALNORENPropertyDescriptor"/> objects.
    /// </summary>
    public class PropertyDescriptorCollection : IEnumerable<CALNORENPropertyDescriptor>
    {
        private List<CALNORENPropertyDescriptor> descriptors;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDescriptorCollection"/> class.
        /// </summary>
        /// <param name="descriptors">The property descriptors to hold.</param>
        internal PropertyDescriptorCollection(IEnumerable<CALNORENPropertyDescriptor> descriptors)
        {
            // TypeDescriptor leaves indexed properties out, so the collection never holds one.
            this.descriptors = new List<CALNORENPropertyDescriptor>(descriptors);
        }

        /// <summary>
        /// Sorts the members of this collection, using the specified comparer.
        /// </summary>
        /// <param name="comparer">A comparer to use to sort the descriptors in this collection.</param>
        /// <returns>A new collection that contains the sorted descriptors.</returns>
        public PropertyDescriptorCollection Sort(IComparer comparer)
        {
            List<CALNORENPropertyDescriptor> sorted = new List<CALNORENPropertyDescriptor>(this.descriptors);
            sorted.Sort((x, y) => comparer.Compare(x, y));
            return new PropertyDescriptorCollection(sorted);
        }

        /// <summary>
        /// Removes all descriptors from the collection.
        /// </summary>
        public void Clear()
        {
            this.descriptors.Clear();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the descriptors.
        /// </summary>
        /// <returns>An enumerator for the descriptors.</returns>
        public IEnumerator<CALNORENPropertyDescriptor> GetEnumerator()
        {
            return this.descriptors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
