// Stand-in for XNA's Xbox-only storage device, which MonoGame lacks. Here the device is the
// user's local application data folder (XDG_DATA_HOME on Linux); a container is a folder in it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The storage device: the local application data folder.
    /// </summary>
    public class StorageDevice
    {
        /// <summary>
        /// Whether the device can be used; always here.
        /// </summary>
        public bool IsConnected => true;

        /// <summary>
        /// Opens the container of that name, making its folder if missing.
        /// </summary>
        public StorageContainer OpenContainer(string name)
        {
            return new StorageContainer(name);
        }
    }

    /// <summary>
    /// A named folder on the storage device.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string name)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Path = System.IO.Path.Combine(root, name);
            Directory.CreateDirectory(Path);
        }

        /// <summary>
        /// The folder the game runs from.
        /// </summary>
        public static string TitleLocation => AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar);

        /// <summary>
        /// The container's folder.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Closes the container; files are written as they go, so nothing to flush.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
