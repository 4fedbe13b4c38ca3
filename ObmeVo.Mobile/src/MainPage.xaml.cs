/*
 * Main menu page: each time it appears it shows the user's avatar, full name and title, then
 * checks and requests camera permission. Its tap handlers push other pages onto the navigation
 * stack, and the camera tap is gated on the user's credit.
 */
using Plugin.InAppBilling;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ObmeVo.Mobile.Helpers;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ObmeVo.Mobile.Pages.Constants;
using static Plugin.Settings.CrossSettings;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();

            // Binds the page to itself, so XAML bindings resolve against this page's own members.
            BindingContext = this;
        }

        
        /// <summary>
        /// Runs every time the page becomes visible, including after returning from a pushed page,
        /// so the displayed profile details are re-read from settings and UserInfo on each return.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var appSettingPhotoAvatar = Settings.PhotoAvatar;

            // A stored avatar is used only if its value is longer than two characters; for
            // example, an empty string falls back to UserInfo.ProfileImgUrl.
            if (appSettingPhotoAvatar.Length > 2)
            {
                ImgProfileImg.Source = appSettingPhotoAvatar;
            }
            else
            {
                ImgProfileImg.Source = UserInfo.ProfileImgUrl;
            }


            TbFullName.Text = UserInfo.FirstName + " " + UserInfo.LastName;
            TbTitle.Text = UserInfo.Title;
            await GetPermissions();
        }

        #region BUTTON ACTIONS

        async void BuCamera_Tapped(object sender, EventArgs e)
        {
            // Only a positive credit opens the categories page; zero or negative credit shows a
            // popup instead.
            if (UserInfo.Credit > 0)
            {
                await Navigation.PushAsync(new CategoriesPage());
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new Templates.CropEnterPopupPage());
            }
        }

        async void BuGallery_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new RecordsPage());
        }

        async void BuProfile_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ProfilePage());
        }

        async void BuSettings_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage());
        }
        #endregion

        #region INIT ACTIONS
        /// <summary>
        /// Checks each listed permission, collects the ones not yet granted and requests them in a
        /// single call.
        /// </summary>
        public static async Task<bool> GetPermissions()
        {
            bool isGranted = true;

            List<Permission> permissions = new List<Permission>()
            {
                Permission.Camera
            };

            List<Permission> permissionsNeededList = new List<Permission>();

            try
            {
                foreach (Permission permission in permissions)
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

                    if (status != PermissionStatus.Granted)
                    {
                        permissionsNeededList.Add(permission);
                    }
                }

                // A request is made only when at least one permission is missing, so no prompt
                // appears once camera access is granted.
                if (permissionsNeededList.Count > 0)
                {
                    try
                    {
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(permissionsNeededList.ToArray());
                    }
                    catch
                    {
                        // ignored
                    }
                }

            }
            catch
            {
               // ignored
            }

            return isGranted;
        }
        #endregion
    }
}
