using System;
using System.IO;
using System.Linq;
using ObmeVo.Device;
using ObmeVo.Mobile;
using ObmeVo.Mobile.SettingService;
using SkiaSharp;
using Xamarin.Forms;

namespace ObmeVo.Host
{
    /// <summary>
    /// The app's start on this machine, in place of its Android and iOS projects:
    /// --api URL (the server, default http://127.0.0.1:5080/api/), --data DIR (settings and album,
    /// default ./obmevo-data), --photo FILE (what the camera and the gallery hand back). Then it
    /// reads the screen's commands until quit or the end of its input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var phone = Start(args, Console.Out))
            {
                Console.WriteLine("commands: show, tap WORD, type NAME TEXT, pick NAME ITEM, back, quit");
                while (phone.Run(Console.ReadLine()))
                {
                }
            }
            return 0;
        }

        public static Phone Start(string[] args, TextWriter output)
        {
            string Option(string name, string fallback)
            {
                var at = Array.IndexOf(args, name);
                return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
            }
            var data = Path.GetFullPath(Option("--data", "obmevo-data"));
            Mobile.Pages.Constants.BASEURI = Option("--api", "http://127.0.0.1:5080/api/");
            Plugin.Settings.CrossSettings.Folder = data;
            Plugin.Media.CrossMedia.PhotoFile = Option("--photo", null);
            DependencyService.RegisterSingleton<ISavePhotosToAlbum>(new Album(Path.Combine(data, "album")));
            return Phone.Start(() => new App(), output);
        }
    }

    /// <summary>
    /// The phone's album: each saved picture becomes a new PNG in the album folder.
    /// </summary>
    class Album : ISavePhotosToAlbum
    {
        readonly string _folder;

        public Album(string folder)
        {
            _folder = folder;
        }

        public void SavePhotosWithStream(byte[] imageData)
        {
            Directory.CreateDirectory(_folder);
            var number = Directory.GetFiles(_folder, "*.png").Length + 1;
            var path = Path.Combine(_folder, $"{number:0000}.png");
            using (var bitmap = SKBitmap.Decode(imageData))
            using (var image = SKImage.FromBitmap(bitmap))
            using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
            using (var file = File.Create(path))
                png.SaveTo(file);
        }
    }
}
