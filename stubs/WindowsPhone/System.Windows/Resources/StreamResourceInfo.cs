// Stand-in of Silverlight's Application.GetResourceStream: a file of the app's package, read from the app's embedded resources by its path.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Resources;

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; ContentType = contentType; }
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}

namespace System.Windows
{
    public partial class Application
    {
        /// <summary>The package file at <paramref name="uriResource"/> ("Folder/File.txt" or "/Assembly;component/Folder/File.txt"), or null.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            Assembly asm = Xaml.XamlLoader.ResolveComponentUri(uriResource, Current?.GetType().Assembly, out string path);
            if (asm == null) return null;
            path = path.TrimStart('/');
            string name = asm.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : new StreamResourceInfo(asm.GetManifestResourceStream(name), null);
        }
    }
}
