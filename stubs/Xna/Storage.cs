// Stand-in for the XNA Framework 3.1: storage devices and containers.
// A container is the folder $HOME/SavedGames/<name>, created when opened. The device comes from
// Guide.EndShowStorageDeviceSelector and is always connected.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string path = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "SavedGames"), titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        /// <summary>The program's folder, without a trailing separator.</summary>
        public static string TitleLocation
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
