/*
 * Tests ResourceProvider's static lookups. These cover localized strings with argument formatting
 * and fallback to registered ResourceManager instances, culture switching, and reading text,
 * streams, bitmaps, fonts and XAML from this assembly's resources by path. They also cover
 * application styles and building absolute addresses from the application source and the hosting
 * page. Table is a dictionary-backed ResourceManager that returns null for unknown names, so a
 * test can register managers in order and see which one answers. Because the provider is static,
 * the culture test restores the previous UICulture in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using CALNOREN;
using Silverlight.Host;
using Xunit;

namespace BELVIRIO.Tests
{
    public class ResourceProviderTests
    {
        /// <summary>
        /// The assembly name passed to every lookup that reads resources by path.
        /// </summary>
        private const string TestAssembly = "BELVIRIO.Tests";

        [Fact]
        public void GetStringReadsTheLibrarysOwnStrings()
        {
            PluginHost.Start(null);

            // "Search" comes from the library's own strings, with no manager registered.
            Assert.Equal("Search", ResourceProvider.GetString("Search"));
        }

        [Fact]
        public void GetStringFormatsArgumentsThenAsksRegisteredManagersInOrderAndThrowsWhenNoneHasIt()
        {
            PluginHost.Start(null);
            // Both tables define AppTitle and the first also defines Search. The library's own
            // "Search" is expected to win over a manager, and the first registered manager is
            // expected to win over the second. A name that nobody has throws
            // ResourceNotFoundException.
            ResourceProvider.RegisterResourceManager(new Table("AppTitle", "First", "Search", "Shadowed"));
            ResourceProvider.RegisterResourceManager(new Table("AppTitle", "Second"));

            // The argument "Int32" is placed into the title format string.
            Assert.Equal("<Int32> Items Collection Editor", ResourceProvider.GetString("CollectionValueEditor_TitleFormat", "Int32"));
            Assert.Equal("Search", ResourceProvider.GetString("Search"));
            Assert.Equal("First", ResourceProvider.GetString("AppTitle"));
            Assert.Throws<ResourceNotFoundException>(() => ResourceProvider.GetString("NoSuchString"));
        }

        [Fact]
        public void UICultureReloadsTheStringsOnlyForAnotherCulture()
        {
            CultureInfo before = ResourceProvider.UICulture;
            // Reads the private static localStrings field by reflection, to see whether a culture
            // change replaced the loaded table.
            FieldInfo table = typeof(ResourceProvider).GetField("localStrings", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                ResourceProvider.UICulture = CultureInfo.GetCultureInfo("de-DE");
                object loaded = table.GetValue(null);
                // Setting the same culture again keeps the same table instance, while a different
                // culture replaces it.
                ResourceProvider.UICulture = CultureInfo.GetCultureInfo("de-DE");
                Assert.Same(loaded, table.GetValue(null));

                ResourceProvider.UICulture = CultureInfo.GetCultureInfo("fr-FR");
                Assert.NotSame(loaded, table.GetValue(null));
                Assert.Equal("Search", ResourceProvider.GetString("Search"));
                // Under fr-FR the number argument is formatted with a comma decimal separator, so
                // 1.5 appears as "1,5".
                Assert.Equal("<1,5> Items Collection Editor", ResourceProvider.GetString("CollectionValueEditor_TitleFormat", 1.5));
            }
            finally
            {
                ResourceProvider.UICulture = before;
            }
        }

        [Fact]
        public void ResourcesOfAnAssemblyAreReadByPathAndMissingOnesAreNull()
        {
            PluginHost.Start(null);
            // Reads the embedded bytes directly, so each accessor's output can be compared with
            // them byte for byte.
            byte[] png = ReadAll(typeof(ResourceProviderTests).Assembly.GetManifestResourceStream("Assets/dot.png"));
            var style = new Style { TargetType = typeof(Button) };
            // Adds a style under "Primary" in the application resources for GetAppStyle to find;
            // an unknown key returns null.
            Application.Current.Resources.Add("Primary", style);

            Assert.Equal("Hello from a resource.", ResourceProvider.GetResource("Assets/hello.txt", TestAssembly));
            Assert.Equal(png, ReadAll(ResourceProvider.GetStream("Assets/dot.png", TestAssembly)));
            Assert.Equal(png, ReadAll(ResourceProvider.GetResourceStream("Assets/dot.png", TestAssembly).Stream));
            Assert.Equal(png, PluginHost.BytesOf(ResourceProvider.GetBitmap("Assets/dot.png", typeof(ResourceProviderTests))));
            Assert.Equal(png, PluginHost.BytesOf(ResourceProvider.GetBitmap("Assets/dot.png", TestAssembly)));
            Assert.Equal(png, PluginHost.BytesOf(ResourceProvider.GetFontSource("Assets/dot.png", TestAssembly)));
            var border = Assert.IsType<Border>(ResourceProvider.GetXamlObject("Assets/Label.xaml", TestAssembly));
            Assert.Equal("From XAML", ((TextBlock)border.Child).Text);
            Assert.Equal(TestAssembly, ResourceProvider.GetAssemblyName(typeof(ResourceProviderTests)));
            // The executing assembly name is the library's, not this test assembly's.
            Assert.Equal("BELVIRIO", ResourceProvider.ExecutingAssemblyName);
            Assert.Same(style, ResourceProvider.GetAppStyle("Primary"));
            Assert.Null(ResourceProvider.GetAppStyle("Secondary"));

            // Each getter must return null, not throw, for a path that does not exist.
            var getters = new Func<string, object>[]
            {
                p => ResourceProvider.GetResource(p, TestAssembly),
                p => ResourceProvider.GetStream(p, TestAssembly),
                p => ResourceProvider.GetResourceStream(p, TestAssembly),
                p => ResourceProvider.GetBitmap(p, TestAssembly),
                p => ResourceProvider.GetFontSource(p, TestAssembly),
                p => ResourceProvider.GetXamlObject(p, TestAssembly),
            };
            foreach (Func<string, object> get in getters)
            {
                Assert.Null(get("Assets/missing.txt"));
            }
        }

        [Fact]
        public void AddressesComeFromTheApplicationSourceAndTheHostingPage()
        {
            PluginHost.Start(null);
            // With the source set to a package in a ClientBin folder, relative paths resolve
            // against the site root while the ClientBin variants resolve inside that folder. The
            // document address is null until one is set, and it then comes back without its
            // fragment.
            PluginHost.SetSource(new Uri("http://localhost/ClientBin/App.xap"));

            Assert.Equal("http://localhost/img/a.png", ResourceProvider.GetAbsoluteUri("img/a.png").AbsoluteUri);
            Assert.Equal("http://localhost/img/a.png", ResourceProvider.GetAbsoluteUriString("img/a.png"));
            Assert.Equal("http://localhost/ClientBin/a.png", ResourceProvider.GetClientBinAbsoluteUri("a.png").AbsoluteUri);
            Assert.Equal("http://localhost/ClientBin/a.png", ResourceProvider.GetClientBinAbsoluteUriString("a.png"));
            Assert.Null(ResourceProvider.GetDocumentUri());

            PluginHost.SetDocumentUri(new Uri("http://localhost/Default.aspx?id=1#details"));
            Assert.Equal("http://localhost/Default.aspx?id=1", ResourceProvider.GetDocumentUri().AbsoluteUri);
        }

        /// <summary>
        /// Copies the rest of the stream into memory and returns the bytes; the caller's stream is
        /// not disposed here.
        /// </summary>
        private static byte[] ReadAll(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>An application's resource manager: name, value, name, value, ...</summary>
        private sealed class Table : ResourceManager
        {
            private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

            /// <summary>
            /// Takes alternating name and value arguments. An odd count makes pairs[i + 1] throw
            /// IndexOutOfRangeException, and a repeated name keeps its last value.
            /// </summary>
            public Table(params string[] pairs)
            {
                for (int i = 0; i < pairs.Length; i += 2)
                {
                    strings[pairs[i]] = pairs[i + 1];
                }
            }

            /// <summary>
            /// Ignores the culture and returns null for names it lacks.
            /// </summary>
            public override string GetString(string name, CultureInfo culture)
            {
                string value;
                return strings.TryGetValue(name, out value) ? value : null;
            }
        }
    }
}
