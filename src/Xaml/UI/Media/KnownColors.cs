using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Media;

namespace CALNOREN.Xaml.UI.Media
{
    /// <summary>
    /// Looks up the named entries of <see cref="KnownColor"/> by colour and by name.
    /// </summary>
    public static class KnownColors
    {
        /// <summary>
        /// The named colours, boxed, in the order they are declared.
        /// </summary>
        private static readonly ReadOnlyCollection<object> knownColorsList;

        /// <summary>
        /// The named colours by name. Names are matched without regard to case.
        /// </summary>
        private static readonly Dictionary<string, KnownColor> knownColorsByName;

        /// <summary>
        /// Initializes static members of the <see cref="KnownColors"/> class.
        /// </summary>
        static KnownColors()
        {
            List<object> colors = new List<object>();
            knownColorsByName = new Dictionary<string, KnownColor>(StringComparer.OrdinalIgnoreCase);

            foreach (FieldInfo field in typeof(KnownColor).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // UnknownColor is the "no match" value, not a colour to offer.
                if (field.Name == "UnknownColor")
                {
                    continue;
                }

                KnownColor color = (KnownColor)field.GetValue(null);
                colors.Add(color);
                knownColorsByName[field.Name] = color;
            }

            knownColorsList = new ReadOnlyCollection<object>(colors);
        }

        /// <summary>
        /// Gets every named colour as a boxed <see cref="KnownColor"/>.
        /// </summary>
        /// <remarks>Entries that share a value, such as Aqua and Cyan, are both listed.</remarks>
        public static ReadOnlyCollection<object> KnownColorsList
        {
            get { return knownColorsList; }
        }

        /// <summary>
        /// Gets the named colour that has the same value as a colour.
        /// </summary>
        /// <param name="color">The colour to look up.</param>
        /// <returns>The matching named colour, or <see cref="KnownColor.UnknownColor"/> if none matches.</returns>
        public static KnownColor KnownColorFromColor(Color color)
        {
            foreach (KnownColor knownColor in knownColorsList)
            {
                if ((Color)knownColor == color)
                {
                    return knownColor;
                }
            }

            return KnownColor.UnknownColor;
        }

        /// <summary>
        /// Trims a colour string and tells whether it looks like a hexadecimal colour or a colour
        /// name.
        /// </summary>
        /// <param name="colorString">The colour string, for example "#FF0000" or " Red ".</param>
        /// <param name="isKnownColor">Set to true if the text is a name made of letters only.</param>
        /// <param name="isHexColor">Set to true if the text is in #RGB, #ARGB, #RRGGBB or #AARRGGBB form.</param>
        /// <returns>The trimmed text.</returns>
        public static string MatchColor(string colorString, out bool isKnownColor, out bool isHexColor)
        {
            string trimmedString = colorString.Trim();

            isKnownColor = false;
            isHexColor = false;

            if (trimmedString.Length == 0)
            {
                return trimmedString;
            }

            if (trimmedString[0] == '#')
            {
                int length = trimmedString.Length;
                if (length == 4 || length == 5 || length == 7 || length == 9)
                {
                    isHexColor = true;
                    for (int i = 1; i < length; i++)
                    {
                        if (!Uri.IsHexDigit(trimmedString[i]))
                        {
                            isHexColor = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                isKnownColor = true;
                foreach (char c in trimmedString)
                {
                    if (!char.IsLetter(c))
                    {
                        isKnownColor = false;
                        break;
                    }
                }
            }

            return trimmedString;
        }

        /// <summary>
        /// Gets the named colour with a given name.
        /// </summary>
        /// <param name="colorString">The colour name. Case is ignored.</param>
        /// <returns>The named colour, or <see cref="KnownColor.UnknownColor"/> if there is none with that name.</returns>
        public static KnownColor ColorStringToKnownColor(string colorString)
        {
            KnownColor color;
            if (knownColorsByName.TryGetValue(colorString, out color))
            {
                return color;
            }

            return KnownColor.UnknownColor;
        }
    }
}
