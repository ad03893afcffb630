namespace CALNOREN
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;

    /// <summary>
    /// Encapsulates resource and string manipulation/localization methods.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class ResourceProvider
    {
        #region Private Fields

        /// <summary>The resource manager from which the assembly's own string resources are retrieved.</summary>
        private static readonly ResourceManager localStringsManager = new ResourceManager("CALNOREN.Resources.Strings", typeof(ResourceProvider).Assembly);

        /// <summary>The registered resource managers that are searched when a string is not found locally.</summary>
        private static List<ResourceManager> registeredManagers = new List<ResourceManager>();

        /// <summary>A dictionary mapping of local resource identifiers and objects.</summary>
        /// <remarks>Supports object resources as well as plain strings.</remarks>
        private static Dictionary<string, object> localStrings = new Dictionary<string, object>();

        /// <summary>The lock used to synchronize string access.</summary>
        private static readonly object setLock = new object();

        /// <summary>The locale of the strings that have been loaded for this provider.</summary>
        private static CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;



        #endregion



        #region Constructor

        /// <summary>
        /// Initializes static members of the ResourceProvider class.
        /// </summary>
        static ResourceProvider()
        {
            // Load the resource strings for the user's locale.
            Load();
        }

        /// <summary>
        /// Prevents a default instance of the ResourceProvider class from being created.
        /// </summary>
        private ResourceProvider()
        {
        }

        #endregion



        #region Public Properties

        /// <summary>
        /// Gets or sets the locale of the strings that are being retrieved.
        /// </summary>
        /// <value>The UI culture.</value>
        /// <remarks>Setting this value does not affect the thread on which this call is on.
        /// Setting a different value reloads the local strings for that locale.</remarks>
        public static CultureInfo UICulture
        {
            get
            {
                return uiCulture;
            }
            set
            {
                // The reference comparison skips the reload when the same culture is assigned
                // again, so repeated assignment costs nothing.
                if (uiCulture != value)
                {
                    // Swapping the culture and rebuilding the dictionary under the lock keeps
                    // GetString from reading a half-loaded table or a culture that does not match
                    // it.
                    lock (setLock)
                    {
                        uiCulture = value;
                        Load();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the assembly name of the executing assembly.
        /// </summary>
        /// <value>The name of the executing assembly.</value>
        public static string ExecutingAssemblyName
        {
            get
            {
                string name = Assembly.GetExecutingAssembly().FullName;
                return new AssemblyName(name).Name;
            }
        }

        #endregion



        #region Internal Methods

        /// <summary>
        /// Function used to aggregate strings from a resource file to be
        /// queried by name through the GetString(string) method.
        /// </summary>
        internal static void Load()
        {
            // Indicate that we want to clear any cached resources.
            localStrings.Clear();

            // Create new dictionary.
            localStrings = new Dictionary<string, object>();

            // Retrieve the resources for the specified (locale) UI Culture.
            try
            {
                // Passing true for both flags creates the set if needed and falls back through
                // parent cultures, so a missing specific locale still yields the neutral strings.
                ResourceSet resources = localStringsManager.GetResourceSet(UICulture, true, true);
                foreach (var resx in resources)
                {
                    DictionaryEntry entry = (DictionaryEntry)resx;
                    // Keys are unique within one resource set, so Add does not throw on duplicates
                    // here; any exception from the lookup leaves the dictionary empty and every
                    // later lookup goes to the registered managers.
                    localStrings.Add(entry.Key.ToString(), entry.Value);
                }
            }
            catch { }
        }

        #endregion



        #region Public Methods
        
        /// <summary>
        /// Registers a resource manager with the resource provider.
        /// </summary>
        /// <param name="resxmgr">The resource manager to register.</param>
        public static void RegisterResourceManager(ResourceManager resxmgr)
        {
            // Managers are searched in registration order and the first non-null match wins, so an
            // earlier registration shadows a later one for the same key. The lock is the one that
            // lookups hold while they search the list.
            lock (setLock)
            {
                registeredManagers.Add(resxmgr);
            }
        }

        /// <summary>
        /// Lookup the given resource string by name and substitute any string parameters
        /// in place from the list of provided arguments.
        /// </summary>
        /// <param name="name">The name of the resource string to retrieve.</param>
        /// <param name="args">Format parameters to be used when substituting parameter values.</param>
        /// <returns>The locale specific string.</returns>
        public static string GetString(string name, params object[] args)
        {
            string resx = GetString(name);
            // The format uses the provider culture, not the thread culture, so numbers and dates
            // match the loaded strings; a missing key throws before formatting.
            return string.Format(UICulture, resx, args);
        }

        /// <summary>
        /// Lookup the given resource string by name.  For performance this string is not a copy
        /// of the string, so it is recommended to not modify it.
        /// </summary>
        /// <param name="name">The name of the resource to retrieve.</param>
        /// <returns>The locale specific string corresponding to the given resource name.</returns>
        public static string GetString(string name)
        {
            lock (setLock)
            {
                // Entries with a null value are treated as absent, so the lookup falls through to
                // the registered managers instead of returning an empty result.
                if ((localStrings != null) && localStrings.ContainsKey(name) && (localStrings[name] != null))
                {
                    // Non-string resources are returned as their ToString text.
                    return localStrings[name].ToString();
                }

                string resx = null;

                // Look in our string resources...
                foreach (ResourceManager resxmgr in registeredManagers)
                {
                    try
                    {
                        // A manager that throws for this key is skipped so the remaining managers
                        // are still tried.
                        resx = resxmgr.GetString(name, UICulture);
                    }
                    catch (Exception) { }

                    // If we found the string that we were looking for then break out
                    // of the foreach loop and return it to the caller...
                    if (resx != null)
                    {
                        break;
                    }
                }

                // If the string resource was not found then bail out...
                if (resx == null)
                {
                    // A missing key is an error rather than an empty string, so callers never get
                    // a silent blank label.
                    throw new ResourceNotFoundException("string >" + name + "<");
                }

                return resx;
            }
        }

        #endregion



        #region Silverlight Resource Methods

        /// <summary>
        /// Gets the application embedded style for the specified style key.
        /// </summary>
        /// <param name="styleKey">The style key.</param>
        /// <returns>The requested application style.</returns>
        public static Style GetAppStyle(string styleKey)
        {
            Style style = null;

            try
            {
                // Any failure reading the application resources, including a missing
                // Application.Current, yields null instead of an exception.
                style = Application.Current.Resources[styleKey] as Style;
            }
            catch
            {
                style = null;
            }

            return style;
        }

        /// <summary>
        /// Gets the assembly name of a specified type.
        /// </summary>
        /// <param name="type">The type of which to get the assembly. Cannot be null.</param>
        /// <returns>The name of the assembly.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the specified type is null.</exception>
        public static string GetAssemblyName(Type type)
        {
            Guard.ArgumentNotNull(type, "type");

            string name = type.Assembly.FullName;
            return new AssemblyName(name).Name;
        }

        /// <summary>
        /// Gets a stream for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <returns>A stream, or null if the requested stream is not found.</returns>
        public static StreamResourceInfo GetResourceStream(string relativeUri)
        {
            return GetResourceStream(relativeUri, ExecutingAssemblyName);
        }

        /// <summary>
        /// Gets a stream for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <param name="assemblyName">The name of the assembly from which to retrieve the resource.</param>
        /// <returns>A stream, or null if the requested stream is not found.</returns>
        public static StreamResourceInfo GetResourceStream(string relativeUri, string assemblyName)
        {
            // The first attempt uses the assembly-qualified component form, e.g.
            // "MyLib;component/Images/a.png"; the second treats the path as package-relative.
            var stream = Application.GetResourceStream(new Uri(assemblyName + ";component/" + relativeUri, UriKind.Relative));
            if (stream == null)
            {
                // Try another format...
                stream = Application.GetResourceStream(new Uri(relativeUri, UriKind.Relative));
            }

            return stream;
        }

        /// <summary>
        /// Gets a stream for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <param name="assemblyName">The name of the assembly from which to retrieve the resource.</param>
        /// <returns>A stream, or null if the requested stream is not found.</returns>
        public static Stream GetStream(string relativeUri, string assemblyName)
        {
            var sri = Application.GetResourceStream(new Uri(assemblyName + ";component/" + relativeUri, UriKind.Relative));
            if (sri == null)
            {
                // Try another format...
                sri = Application.GetResourceStream(new Uri(relativeUri, UriKind.Relative));
            }

            if (sri != null)
            {
                // The caller owns the returned stream and must dispose it.
                return sri.Stream;
            }

            return null;
        }

        /// <summary>
        /// Gets a stream for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <returns>A stream, or null if the requested stream is not found.</returns>
        public static Stream GetStream(string relativeUri)
        {
            return GetStream(relativeUri, ExecutingAssemblyName);
        }

        /// <summary>
        /// Gets a bitmap for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <param name="type">The type from which to retrieve the resource.</param>
        /// <returns>A bitmap image, or null if the requested resource is not found.</returns>
        public static BitmapImage GetBitmap(string relativeUri, Type type)
        {
            var assemblyName = GetAssemblyName(type);
            var stream = GetStream(relativeUri, assemblyName);
            if (stream == null)
            {
                return null;
            }

            using (stream)
            {
                var bmp = new BitmapImage();
                // SetSource reads the stream before the using block disposes it, so the bitmap
                // stays valid after the stream is closed.
                bmp.SetSource(stream);
                return bmp;
            }
        }

        /// <summary>
        /// Gets a bitmap for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <param name="assemblyName">The name of the assembly from which to retrieve the resource.</param>
        /// <returns>A bitmap image, or null if the requested resource is not found.</returns>
        public static BitmapImage GetBitmap(string relativeUri, string assemblyName)
        {
            var stream = GetStream(relativeUri, assemblyName);
            if (stream == null)
            {
                return null;
            }

            using (stream)
            {
                var bmp = new BitmapImage();
                bmp.SetSource(stream);
                return bmp;
            }
        }

        /// <summary>
        /// Gets a bitmap for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <returns>A bitmap image, or null if the requested resource is not found.</returns>
        public static BitmapImage GetBitmap(string relativeUri)
        {
            return GetBitmap(relativeUri, ExecutingAssemblyName);
        }

        /// <summary>
        /// Gets a string for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <param name="assemblyName">The name of the assembly from which to retrieve the resource.</param>
        /// <returns>A string, or null if the requested resource is not found.</returns>
        public static string GetResource(string relativeUri, string assemblyName)
        {
            var stream = GetStream(relativeUri, assemblyName);
            if (stream == null)
            {
                return null;
            }

            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Gets a string for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <returns>A string, or null if the requested resource is not found.</returns>
        public static string GetResource(string relativeUri)
        {
            return GetResource(relativeUri, ExecutingAssemblyName);
        }

        /// <summary>
        /// Gets a font source for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <param name="assemblyName">The name of the assembly from which to retrieve the resource.</param>
        /// <returns>A font source, or null if the requested resource is not found.</returns>
        public static FontSource GetFontSource(string relativeUri, string assemblyName)
        {
            var stream = GetStream(relativeUri, assemblyName);
            if (stream == null)
            {
                return null;
            }

            // The font source reads the stream when the font is used, so the stream stays open.
            return new FontSource(stream);
        }

        /// <summary>
        /// Gets a font source for a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <returns>A font source, or null if the requested resource is not found.</returns>
        public static FontSource GetFontSource(string relativeUri)
        {
            return GetFontSource(relativeUri, ExecutingAssemblyName);
        }

        /// <summary>
        /// Gets a constructed instance from a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <param name="assemblyName">The name of the assembly from which to retrieve the resource.</param>
        /// <returns>An instance, or null if the requested resource is not found.</returns>
        public static object GetXamlObject(string relativeUri, string assemblyName)
        {
            var xaml = GetResource(relativeUri, assemblyName);
            if (xaml == null)
            {
                return null;
            }

            // XamlReader parses the whole text, so malformed markup throws here rather than
            // returning null.
            return XamlReader.Load(xaml);
        }

        /// <summary>
        /// Gets a constructed instance from a relative assembly resource uri.
        /// </summary>
        /// <param name="relativeUri">The relative uri of the resource.</param>
        /// <returns>An instance, or null if the requested resource is not found.</returns>
        public static object GetXamlObject(string relativeUri)
        {
            return GetXamlObject(relativeUri, ExecutingAssemblyName);
        }

        #endregion



        #region Silverlight URI Methods

        /// <summary>
        /// Gets the Absolute String of a resource Uri.
        /// </summary>
        /// <param name="resourceRelativeUri">The resource relative URI.</param>
        /// <returns>The absolute URI string.</returns>
        public static string GetAbsoluteUriString(string resourceRelativeUri)
        {
            return GetAbsoluteUri(resourceRelativeUri).ToString();
        }

        /// <summary>
        /// Gets the Absolute Uri of a resource Uri.
        /// </summary>
        /// <param name="resourceRelativeUri">The resource relative URI.</param>
        /// <returns>The absolute URI.</returns>
        public static Uri GetAbsoluteUri(string resourceRelativeUri)
        {
            // Get the base uri to use for getting external resources...
            Uri uri = Application.Current.Host.Source;
            string baseUri = uri.ToString().Replace(uri.LocalPath, string.Empty);
            Uri uriBase = new Uri(baseUri);
            return new Uri(uriBase, resourceRelativeUri);
        }

        /// <summary>
        /// Gets the Absolute String ClientBin a resource Uri.
        /// </summary>
        /// <param name="relativeUri">The relative URI.</param>
        /// <returns>The ClientBin absolute URI string.</returns>
        public static string GetClientBinAbsoluteUriString(string relativeUri)
        {
            return GetClientBinAbsoluteUri(relativeUri).ToString();
        }

        /// <summary>
        /// Gets the Absolute ClientBin Uri of a resource Uri.
        /// </summary>
        /// <param name="relativeUri">The resource relative URI.</param>
        /// <returns>The ClientBin absolute URI.</returns>
        public static Uri GetClientBinAbsoluteUri(string relativeUri)
        {
            return new Uri(Application.Current.Host.Source, relativeUri);
        }

        /// <summary>
        /// Gets the absolute web-browser html document URI.
        /// </summary>
        /// <returns>The document URI, or null if the document object is not accessible.</returns>
        public static Uri GetDocumentUri()
        {
            // Without access to the HTML page there is no document address, so null is returned.
            if (!HtmlPage.IsEnabled)
            {
                return null;
            }

            var uri = HtmlPage.Document.DocumentUri;
            if (string.IsNullOrEmpty(uri.Fragment))
            {
                return new Uri(uri.AbsoluteUri, UriKind.Absolute);
            }

            return new Uri(uri.AbsoluteUri.Replace(uri.Fragment, string.Empty), UriKind.Absolute);
        }

        #endregion
    }
}
