// Stand-in for Xam.Plugin.Media (CrossMedia, IMedia, MediaFile and the option classes): only the members
// the app calls. The photo is taken by the phone's camera app or picked in its gallery app, which write it
// to a file in the app's data folder.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public sealed class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> media = new Lazy<IMedia>(() => new MediaImplementation());

        public static IMedia Current => media.Value;
    }

    class MediaImplementation : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>The camera writes the photo to Pictures/Directory/Name in the app's files.</summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string cartella = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Pictures", options?.Directory ?? "");
            string nome = string.IsNullOrEmpty(options?.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name;
            return Avvia(new Intent(Android.Provider.MediaStore.ActionImageCapture), Path.Combine(cartella, nome));
        }

        /// <summary>The gallery copies the chosen photo into the app's cache.</summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            string file = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "cache", "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg");
            return Avvia(new Intent(Intent.ActionPick).SetType("image/*"), file);
        }

        static Task<MediaFile> Avvia(Intent intent, string file)
        {
            intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, file);
            Android.App.Application.Context.StartActivity(intent);
            return Task.FromResult(File.Exists(file) ? new MediaFile(file) : null);
        }
    }
}
