// Stand-in of Windows.Storage (the app's local folder and its files), its data reader, and Windows.Phone.Storage.SharedAccess: a file handed to the app by a file launch is a file on this machine named by its token.
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;
using PhoneStandIn;

namespace Windows.Storage
{
    public enum NameCollisionOption { GenerateUniqueName = 0, ReplaceExisting = 1, FailIfExists = 2 }

    /// <summary>The app's local folder: a fresh folder for each app start.</summary>
    public sealed class ApplicationData
    {
        private static ApplicationData current;

        static ApplicationData()
        {
            Handset.ResetHandlers += () => current = null;
        }

        /// <summary>
        /// Each new instance makes an empty folder under the temp path, and ResetHandlers clears
        /// the cached one, so each app start gets a new folder. The phone keeps one local folder
        /// whose files last across launches.
        /// </summary>
        private ApplicationData()
        {
            string path = Path.Combine(Path.GetTempPath(), "phone-local-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            LocalFolder = new StorageFolder(path);
        }

        public static ApplicationData Current { get { return current ?? (current = new ApplicationData()); } }

        public StorageFolder LocalFolder { get; private set; }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }
        public string Path { get; private set; }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = path; }

        public string Path { get; private set; }
        public string Name { get { return global::System.IO.Path.GetFileName(Path); } }

        public IAsyncOperation<IRandomAccessStreamWithContentType> OpenReadAsync()
        {
            IRandomAccessStreamWithContentType stream = new FileStreamWithContentType(File.ReadAllBytes(Path));
            return Task.FromResult(stream).AsAsyncOperation();
        }

        public IAsyncAction DeleteAsync()
        {
            File.Delete(Path);
            return Task.CompletedTask.AsAsyncAction();
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStreamWithContentType : IRandomAccessStream, IDisposable
    {
        string ContentType { get; }
    }

    internal sealed class FileStreamWithContentType : IRandomAccessStreamWithContentType
    {
        private readonly MemoryStream data;
        internal FileStreamWithContentType(byte[] bytes) { data = new MemoryStream(bytes); }

        public ulong Size { get { return (ulong)data.Length; } }
        /// <summary>
        /// Every file reports application/octet-stream here, while Windows gives the file's own
        /// content type.
        /// </summary>
        public string ContentType { get { return "application/octet-stream"; } }

        public Task<IBuffer> ReadAsync(IBuffer buffer, uint count, InputStreamOptions options)
        {
            return new StreamAdapter(data).ReadAsync(buffer, count, options);
        }

        public void Dispose() { data.Dispose(); }
    }

    /// <summary>Reads from an input stream: LoadAsync fetches bytes, ReadBytes hands them out.</summary>
    public sealed class DataReader : IDisposable
    {
        private readonly IInputStream stream;
        private readonly MemoryStream loaded = new MemoryStream();

        public DataReader(IInputStream inputStream) { stream = inputStream; }

        /// <summary>A reader of the bytes of <paramref name="buffer"/>, all loaded.</summary>
        public static DataReader FromBuffer(IBuffer buffer)
        {
            DataReader reader = new DataReader(null);
            reader.loaded.Write(buffer.ToArray(), 0, (int)buffer.Length);
            reader.loaded.Position = 0;
            return reader;
        }

        public uint UnconsumedBufferLength { get { return (uint)(loaded.Length - loaded.Position); } }

        public IAsyncOperation<uint> LoadAsync(uint count)
        {
            return Load(count).AsAsyncOperation();
        }

        private async Task<uint> Load(uint count)
        {
            byte[] chunk = new byte[count];
            IBuffer buffer = await stream.ReadAsync(chunk.AsBuffer(), count, InputStreamOptions.None);
            long position = loaded.Position;
            loaded.Seek(0, SeekOrigin.End);
            loaded.Write(chunk, 0, (int)buffer.Length);
            loaded.Position = position;
            return buffer.Length;
        }

        public void ReadBytes(byte[] value)
        {
            if (loaded.Read(value, 0, value.Length) < value.Length) throw new InvalidOperationException("Not enough bytes loaded.");
        }

        public void Dispose() { }
    }
}

namespace Windows.Phone.Storage.SharedAccess
{
    public static class SharedStorageAccessManager
    {
        /// <summary>Copies the file the token names (a path on this machine) into <paramref name="destinationFolder"/>.</summary>
        public static IAsyncOperation<StorageFile> CopySharedFileAsync(StorageFolder destinationFolder, string desiredNewName, NameCollisionOption option, string fileId)
        {
            string target = Path.Combine(destinationFolder.Path, desiredNewName);
            // Only ReplaceExisting overwrites here. GenerateUniqueName and FailIfExists both make
            // File.Copy throw when the target exists, whereas Windows picks a new name for
            // GenerateUniqueName.
            File.Copy(fileId, target, option == NameCollisionOption.ReplaceExisting);
            return Task.FromResult(new StorageFile(target)).AsAsyncOperation();
        }
    }
}
