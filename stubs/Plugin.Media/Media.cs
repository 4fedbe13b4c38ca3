// Stand-in for the Xam.Plugin.Media package (not served by any registry): the camera and the
// gallery hand back a copy of the photo file the host was given; without one they are unavailable.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> PickPhotoAsync();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        /// <summary>
        /// The photo the host was given; null when it was given none.
        /// </summary>
        public static string PhotoFile { get; set; }

        public static IMedia Current { get; } = new FileMedia();
    }

    class FileMedia : IMedia
    {
        bool HasPhoto => CrossMedia.PhotoFile != null && File.Exists(CrossMedia.PhotoFile);

        public Task<bool> Initialize() => Task.FromResult(true);
        public bool IsCameraAvailable => HasPhoto;
        public bool IsTakePhotoSupported => HasPhoto;
        public bool IsPickPhotoSupported => HasPhoto;

        public Task<MediaFile> PickPhotoAsync() => Task.FromResult(Copy());

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Copy());

        MediaFile Copy()
        {
            if (!HasPhoto)
                return null;
            var copy = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + System.IO.Path.GetExtension(CrossMedia.PhotoFile));
            File.Copy(CrossMedia.PhotoFile, copy);
            return new MediaFile(copy);
        }
    }
}
