// Stand-in for the NuGet package PCLStorage (not served here): only the members the app calls,
// on the real file system. LocalStorage is the folder "LocalStorage" in the app's data folder (RENVALIX_DATA).
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }

    public enum FileAccess { Read, ReadAndWrite }

    public interface IFolder
    {
        string Path { get; }
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public interface IFile
    {
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();
    }

    class LocalFileSystem : IFileSystem
    {
        public IFolder LocalStorage => new LocalFolder(System.IO.Path.Combine(
            Environment.GetEnvironmentVariable("RENVALIX_DATA") ?? System.IO.Path.Combine(Directory.GetCurrentDirectory(), "RenvaLixData"), "LocalStorage"));
    }

    class LocalFolder : IFolder
    {
        public LocalFolder(string path) { Path = path; }

        public string Path { get; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (Directory.Exists(path) && option == CreationCollisionOption.FailIfExists)
                throw new IOException("Folder already exists: " + path);
            if (Directory.Exists(path) && option == CreationCollisionOption.ReplaceExisting)
                Directory.Delete(path, true);
            // An existing folder is reused for GenerateUniqueName here, where PCLStorage makes a
            // new name with a number.
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            Directory.CreateDirectory(Path);
            var path = System.IO.Path.Combine(Path, desiredName);
            if (File.Exists(path) && option == CreationCollisionOption.FailIfExists)
                throw new IOException("File already exists: " + path);
            for (var i = 2; File.Exists(path) && option == CreationCollisionOption.GenerateUniqueName; i++)
                path = System.IO.Path.Combine(Path, System.IO.Path.GetFileNameWithoutExtension(desiredName) + " (" + i + ")" + System.IO.Path.GetExtension(desiredName));
            if (!File.Exists(path) || option == CreationCollisionOption.ReplaceExisting)
                File.WriteAllBytes(path, new byte[0]);
            return Task.FromResult<IFile>(new LocalFile(path));
        }
    }

    class LocalFile : IFile
    {
        public LocalFile(string path) { Path = path; }

        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess) =>
            Task.FromResult<Stream>(fileAccess == FileAccess.Read ? File.OpenRead(Path) : File.Open(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));
    }
}
