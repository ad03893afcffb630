// Stand-in for Silverlight 5 (System.Windows, .Resources, .Markup, .Interop, .Browser,
// .Documents): the application object, resource streams and XAML loading. XAML is read by the
// NuGet package Portable.Xaml; "/Asm;component/path" names the embedded resource "path" of the
// assembly Asm (the library embeds each file under its path).
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Resources;
using Portable.Xaml;

namespace System.Windows
{
    public class Application
    {
        private UIElement rootVisual;

        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; }

        public SilverlightHost Host { get; private set; }

        /// <summary>The page's root element: setting it makes its tree live.</summary>
        public UIElement RootVisual
        {
            get
            {
                return rootVisual;
            }

            set
            {
                if (rootVisual != null)
                {
                    rootVisual.LeaveLiveTree();
                }

                rootVisual = value;
                if (value != null)
                {
                    value.JoinLiveTree();
                }
            }
        }

        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string uri = uriResource.OriginalString.TrimStart('/');
            Assembly assembly = Assembly.GetEntryAssembly();
            int component = uri.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (component >= 0)
            {
                string name = uri.Substring(0, component);
                assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                uri = uri.Substring(component + ";component/".Length);
            }

            if (assembly == null)
            {
                return null;
            }

            Stream stream = OpenResource(assembly, uri);
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        /// <summary>The assembly's embedded resource of that path (any case), or null.</summary>
        internal static Stream OpenResource(Assembly assembly, string path)
        {
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n.Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));
            return resource == null ? null : assembly.GetManifestResourceStream(resource);
        }

        /// <summary>Loads the XAML resource into the component, whose named elements FindName then finds.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            using (var reader = new StreamReader(GetResourceStream(resourceLocator).Stream))
            {
                XamlLoader.Load(reader, component.GetType().Assembly, component);
            }
        }
    }

    internal static class XamlLoader
    {
        private static readonly XamlSchemaContext Schema = new XamlSchemaContext();

        internal static object Load(TextReader text, Assembly localAssembly, object root)
        {
            var scope = new NameScope();
            var reader = new XamlXmlReader(text, Schema, new XamlXmlReaderSettings { LocalAssembly = localAssembly });
            var writer = new XamlObjectWriter(Schema, new XamlObjectWriterSettings { RootObjectInstance = root, ExternalNameScope = scope, RegisterNamesOnExternalNamescope = true });
            XamlServices.Transform(reader, writer);
            var element = writer.Result as FrameworkElement;
            if (element != null)
            {
                element.nameScope = scope;
            }

            return writer.Result;
        }
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        internal SilverlightHost()
        {
        }

        /// <summary>The address of the application package (.xap); the host sets it.</summary>
        public Uri Source { get; internal set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        public static object Load(string xaml)
        {
            return XamlLoader.Load(new StringReader(xaml), null, null);
        }
    }
}

namespace System.Windows.Browser
{
    /// <summary>The hosting page; not reachable (IsEnabled false) until the host gives its address.</summary>
    public static class HtmlPage
    {
        public static bool IsEnabled
        {
            get { return Document != null; }
        }

        public static HtmlDocument Document { get; internal set; }
    }

    public sealed class HtmlDocument
    {
        internal HtmlDocument(Uri documentUri)
        {
            DocumentUri = documentUri;
        }

        public Uri DocumentUri { get; private set; }
    }
}

namespace System.Windows.Documents
{
    /// <summary>A font read from a stream, which it keeps and reads when the font is used.</summary>
    public class FontSource
    {
        private readonly Stream stream;

        public FontSource(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>The font's bytes, read from the stream now, as text set in the font would.</summary>
        internal byte[] Bytes
        {
            get
            {
                var copy = new MemoryStream();
                stream.Position = 0;
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
