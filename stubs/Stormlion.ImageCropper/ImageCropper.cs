// Stand-in for the Stormlion.ImageCropper package (not served by any registry): Show keeps the
// whole picture as the crop, writes it to a new file and calls Success with its path; Faiure when
// the file can't be read.
using System;
using System.IO;

namespace Stormlion.ImageCropper
{
    public class ImageCropper
    {
        public Action<string> Success { get; set; }
        public Action Faiure { get; set; }
        public string PageTitle { get; set; }

        public void Show(object page, string imageFile)
        {
            byte[] picture;
            try
            {
                picture = File.ReadAllBytes(imageFile);
            }
            catch (Exception)
            {
                Faiure?.Invoke();
                return;
            }
            var cropped = Path.Combine(Path.GetTempPath(), "crop_" + Guid.NewGuid() + Path.GetExtension(imageFile));
            File.WriteAllBytes(cropped, picture);
            Success?.Invoke(cropped);
        }
    }
}
