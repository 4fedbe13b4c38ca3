/*
 * Runs Watermark.Watermarkfunction on generated PNGs with ImageSharp and checks three results: a
 * suffixed copy that keeps the original pixels, a stamp whose colour lies halfway between the
 * picture and the top-left pixel of watermark.png, and 16 parallel calls that each keep their own
 * file's width.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObmeVo.Shared.Helpers;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace ObmeVo.Tests
{
    public class WatermarkTests
    {
        [Fact]
        public void Watermarkfunction_KeepsACopyAndStampsThePicture()
        {
            // watermark.png is read from the working directory, where the build puts it.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            var dir = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(dir, "photo.png");
            using (var image = new Image<Rgba32>(40, 20, new Rgba32(255, 255, 255, 255)))
            {
                image.SaveAsPng(path);
            }
            Rgba32 mark;
            using (var watermark = Image.Load<Rgba32>("watermark.png"))
            {
                // The top-left watermark pixel is the colour the stamped centre is expected to
                // blend with.
                mark = watermark[0, 0];
            }

            Watermark.Watermarkfunction(path, "_1");

            // With suffix "_1", the untouched copy is named photo_1_Dormenex.png next to the
            // original and still holds white.
            using (var copy = Image.Load<Rgba32>(Path.Combine(dir, "photo_1_Dormenex.png")))
            {
                Assert.Equal(new Rgba32(255, 255, 255, 255), copy[5, 10]);
            }
            using (var stamped = Image.Load<Rgba32>(path))
            {
                Assert.Equal((40, 20), (stamped.Width, stamped.Height));
                var pixel = stamped[20, 10];
                // The centre pixel must lie within 2 of the mean of white and the mark. For
                // example, mark.B = 0 gives (255 + 0) / 2 = 127, so 125 to 129.
                Assert.InRange(pixel.B, (255 + mark.B) / 2 - 2, (255 + mark.B) / 2 + 2);
                Assert.InRange(pixel.R, (255 + mark.R) / 2 - 2, (255 + mark.R) / 2 + 2);
            }

            // Calls at the same time each stamp and save their own picture.
            var paths = Enumerable.Range(1, 16).Select(i => Path.Combine(dir, $"p{i}.png")).ToArray();
            for (var i = 0; i < paths.Length; i++)
                using (var image = new Image<Rgba32>(10 + i, 10))
                    image.SaveAsPng(paths[i]);
            // The files are 10 to 25 pixels wide. Each must keep its own width, so no call may
            // write another call's picture.
            Parallel.ForEach(paths, p => Watermark.Watermarkfunction(p, "_1"));
            for (var i = 0; i < paths.Length; i++)
                Assert.Equal(10 + i, Image.Identify(paths[i]).Width);
        }
    }
}
