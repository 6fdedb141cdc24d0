// Stand-in for the NuGet package Xam.Plugin.Media (not served here): only the members the app calls.
// The gallery is the folder "Gallery" in the app's data folder (RENVALIX_DATA); a pick returns its newest
// picture. This machine has no camera, so IsCameraAvailable is false and TakePhotoAsync gives null.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new FolderMedia();
    }

    class FolderMedia : IMedia
    {
        static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        static string GalleryPath => Path.Combine(Environment.GetEnvironmentVariable("RENVALIX_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "RenvaLixData"), "Gallery");

        public bool IsPickPhotoSupported => true;

        public bool IsCameraAvailable => false;

        /// <summary>
        /// The options are ignored here, so the picture comes back as it is on disk; the plugin
        /// scales and recompresses a picked photo by PhotoSize and CompressionQuality.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var newest = Directory.Exists(GalleryPath)
                ? new DirectoryInfo(GalleryPath).GetFiles().Where(f => PictureExtensions.Contains(f.Extension.ToLowerInvariant())).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()
                : null;
            return Task.FromResult(newest == null ? null : new MediaFile(newest.FullName));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult<MediaFile>(null);
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }
        bool IsCameraAvailable { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class StoreCameraMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
        public bool AllowCropping { get; set; }
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }
}
