using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Provides information about the properties of a component. Silverlight has no
    /// TypeDescriptor, so the property grid works through this one.
    /// </summary>
    public static class TypeDescriptor
    {
        /// <summary>
        /// Gets the browsable properties of a component.
        /// </summary>
        /// <param name="component">The component whose properties are returned.</param>
        /// <returns>A descriptor for each public readable instance property of the component's type,
        /// except indexers and properties marked <c>[Browsable(false)]</c>.</returns>
        public static PropertyDescriptorCollection GetProperties(object component)
        {
            List<CALNORENPropertyDescriptor> descriptors = new List<CALNORENPropertyDescriptor>();

            foreach (PropertyInfo property in component.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // A property with only a public setter cannot be shown.
                if (property.GetGetMethod() == null)
                {
                    continue;
                }

                // Indexers need arguments to read, so they are left out.
                if (property.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                BrowsableAttribute browsable = (BrowsableAttribute)Attribute.GetCustomAttribute(property, typeof(BrowsableAttribute), true);
                if (browsable != null && !browsable.Browsable)
                {
                    continue;
                }

                descriptors.Add(new CALNORENPropertyDescriptor(property));
            }

            return new PropertyDescriptorCollection(descriptors);
        }
    }
}
