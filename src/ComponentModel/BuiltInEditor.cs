/*
 * Builds type names for built-in editors by formatting the enum member's name into a resource
 * template. For the assembly-qualified form, that full name is then formatted into a second
 * resource template, which is fetched once and cached.
 */
using CALNOREN.Resources;

namespace CALNOREN.ComponentModel
{
    internal static class BuiltInEditor
    {
        private static string _asmTemplate = null;

        private static string AsmTemplate
        {
            get
            {
                // A null or empty cache both trigger a fresh resource lookup.
                if (string.IsNullOrEmpty(_asmTemplate))
                {
                    _asmTemplate = ResourceProvider.GetString(StringKeys.AsmTemplate);
                }

                return _asmTemplate;
            }
        }

        public static string GetAssemblyQualifiedName(BuiltInEditors editor)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, BuiltInEditor.AsmTemplate, GetFullName(editor));
        }

        public static string GetFullName(BuiltInEditors editor)
        {
            string templ = ResourceProvider.GetString(StringKeys.BuiltInControlTemplate);
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, templ, editor.ToString());
        }
    }
}
