// Stand-in for the Stormlion.PhotoBrowser package (not served by any registry): Show puts the
// photos' URLs on the screen as a page over the app; Close closes it.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Stormlion.PhotoBrowser
{
    public class Photo
    {
        public string URL { get; set; }
    }

    public class PhotoBrowser
    {
        static Page _shown;

        public List<Photo> Photos { get; set; }
        public Action<int> ActionButtonPressed { get; set; }
        public bool EnableGrid { get; set; }

        public void Show()
        {
            var list = new StackLayout();
            for (var i = 0; i < Photos.Count; i++)
            {
                var index = i;
                list.Children.Add(new Label { Text = Photos[i].URL });
                list.Children.Add(new Image { Source = Photos[i].URL });
                var action = new Button { Text = "Action" };
                action.Clicked += (s, e) => ActionButtonPressed?.Invoke(index);
                list.Children.Add(action);
            }
            _shown = new PhotoBrowserPage { Content = list };
            Application.Current.MainPage.Navigation.PushModalAsync(_shown);
        }

        public static void Close()
        {
            if (_shown != null)
                Application.Current.MainPage.Navigation.PopModalAsync();
            _shown = null;
        }

        class PhotoBrowserPage : ContentPage
        {
        }
    }
}
