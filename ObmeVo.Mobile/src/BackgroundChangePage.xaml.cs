using System;
using System.IO;
using System.Linq;
using System.Net;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SkiaSharp;
using ObmeVo.Mobile.Resources;
using Spillman.Xamarin.Forms.ColorPicker;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackgroundChangePage : ContentPage
    {
        string url;
        public BackgroundChangePage(string _url)
        {
            InitializeComponent();
            url = _url;
            imgView.Source = url;
        }

        private async void BuSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The binding context is the ColorPickerViewModel declared in the page XAML,
                // shared with the colour picker view.
                var data = (ColorPickerViewModel)BindingContext;

                //Get the photo to be decorated

                // The whole picture is downloaded into memory, without blocking the UI thread,
                // before decoding; any network or decode failure lands in the catch and shows the
                // generic error alert.
                using (var request = new WebClient())
                using (var stream = new MemoryStream(await request.DownloadDataTaskAsync(url)))
                {
                    //Determine the size of the photo, the information of the long and the width

                    SKBitmap bitmap = SKBitmap.Decode(stream);
                    SKImageInfo info = new SKImageInfo(bitmap.Width, bitmap.Height);
                    SKSurface surface = SKSurface.Create(info);
                    SKCanvas SkiaCanvas = surface.Canvas;

                    // Clearing with the picked colour first means transparent areas of the picture
                    // show that colour once the bitmap is drawn over it.
                    SkiaCanvas.Clear(data.SKColor);

                    //paint

                    var paint = new SKPaint()
                    {
                        IsAntialias = true,
                        FilterQuality = SKFilterQuality.High,
                    };

                    // Drawn at the bitmap's own size, so the saved image keeps the original width
                    // and height.
                    SkiaCanvas.DrawBitmap(bitmap, info.Rect, paint);
                    SkiaCanvas.Flush();

                    SKImage image = surface.Snapshot();
                    SKData Datas = image.Encode();

                    DependencyService.Get<SettingService.ISavePhotosToAlbum>().SavePhotosWithStream(Datas.ToArray());
                    // The native objects are released once the picture is saved.
                    Datas.Dispose(); image.Dispose(); paint.Dispose(); surface.Dispose(); bitmap.Dispose();

                }
                // Reached only if every step above succeeded.
                await DisplayAlert(AppResources.SuccessTitle, AppResources.ImageSaveSuccessMessage, AppResources.OkText);

            }
            catch (Exception error)
            {

                await DisplayAlert(AppResources.ErrorTitle, AppResources.UnknownErrorExceptionMessage, AppResources.OkText);
            }
        }

        async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
