using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace ObmeVo.Shared.Helpers
{
    /// <summary>
    /// Stamps a watermark stretched to the full image size onto a PNG and writes it back to the
    /// same path.
    /// </summary>
    public static class Watermark
    {
        /// <summary>
        /// Saves a copy before stamping, then overwrites the source path with the stamped result.
        /// Each call loads its own images and releases them at the end, so calls running at the
        /// same time don't touch each other's images.
        /// </summary>
        public static void Watermarkfunction(string path,string copySuffix)
        {
            using (Image<Rgba32> originImage = Image.Load<Rgba32>(path))
            {
                // The copy's name comes from replacing ".png" with copySuffix plus "_Dormenex.png",
                // so a path without ".png" overwrites the source here.
                originImage.Save(path.Replace(".png", copySuffix + "_Dormenex.png"));
                // Relative path, so it resolves against the process working directory.
                using (Image<Rgba32> watermarkImage = Image.Load<Rgba32>("watermark.png"))
                {
                    ResizePic(watermarkImage, originImage.Width, originImage.Height);
                    // Drawn at half opacity from the top-left corner, so it covers the whole image
                    // once resized.
                    originImage.Mutate(i => i.DrawImage(watermarkImage, new Point(0, 0), 0.5F));
                }

                originImage.Save(path, new SixLabors.ImageSharp.Formats.Png.PngEncoder());
            }
        }

        /// <summary>
        /// BoxPad scales the image to fit inside the box and pads the rest, keeping the aspect
        /// ratio, so the result is exactly maxWidth by maxHeight.
        /// </summary>
        private static void ResizePic(Image<Rgba32> image, int maxWidth, int maxHeight)
        {
            var resizeOptions = new ResizeOptions
            {
                Mode = ResizeMode.BoxPad,
                Size = new Size(maxWidth, maxHeight),
            };
            image.Mutate(x => x.Resize(resizeOptions));
        }
    }
}
