using ObmeVo.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFastEntrySample.FastEntry;
using ObmeVo.Mobile.ObmeVoInterface;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using ObmeVo.Mobile.Services.ApiHelper;
using ObmeVo.Mobile.Services.Dependency;
using ObmeVo.Mobile.Models.Profile;
using ObmeVo.Mobile.Enums;
using ObmeVo.Mobile.Services;
using ObmeVo.Mobile.Helpers;
using ObmeVo.Mobile.Controls;
using Plugin.Settings;
using ObmeVo.ObmeVoWSModels.Profile;
using ObmeVo.ObmeVoWSModels.Enum;
using Plugin.InAppBilling.Abstractions;
using ObmeVo.Mobile.Common.Popups;
using Rg.Plugins.Popup.Extensions;
using Stormlion.ImageCropper.Helpers;
using ObmeVo.Product.ObmeVoWSModels.OpenMobileLicenceModel;
using ObmeVo.Product.ObmeVoWSModels.FarmerPackageInformation;
using ObmeVo.Mobile.Common.Utilities;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        #region Properties
        private UserInformation UserInformation;

        private string ImageByteArray;
        string CountryPhoneCode = "90";
        #endregion

        #region Controls
        private TapGestureRecognizer BuBack;
        private Image ImgProfileImg;
        private TapGestureRecognizer BuAvatar;
        private Label TbFullName;
        private Label TbTitle;
        private TapGestureRecognizer BuPackages;
        private Label TbPackageName;
        private TapGestureRecognizer BuExit;
        private Entry TbPhone;
        private Entry TbTitle2;
        private Button BuSave;
        private Button BuChangePassword;
        private TapGestureRecognizer BuSecretText;
        private TapGestureRecognizer BuDistanceSalesContactText;
        private Lottie.Forms.AnimationView AnimationView;
        #endregion

        #region Methods
        #endregion

        #region Constructor

        public ProfilePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        #endregion

        #region Layout
        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            Color accentTextColor = Color.FromHex("#973E76");
            Color fieldBackgroundColor = Color.FromHex("#EBEBEB");
            Color placeholderColor = Color.FromHex("#BDBDBD");
            Color buttonColor = Color.FromHex("#622D5D");

            // Header
            var headerImage = new Image
            {
                Margin = new Thickness(0),
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = "ic_header2",
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            BuBack = new TapGestureRecognizer();
            BuBack.Tapped += BuBack_Tapped;
            var backImage = new Image
            {
                Margin = new Thickness(20),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                Source = "ic_back",
                VerticalOptions = LayoutOptions.End
            };
            backImage.GestureRecognizers.Add(BuBack);
            Grid.SetRow(backImage, 0);
            Grid.SetColumn(backImage, 0);

            var pageTitleLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontFamily = (string)GetResource("FontBold"),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Translate("MenuProfil"),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(pageTitleLabel, 0);
            Grid.SetColumn(pageTitleLabel, 1);

            BuAvatar = new TapGestureRecognizer();
            BuAvatar.Tapped += BuAvatar_Tapped;
            ImgProfileImg = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 75,
                WidthRequest = 75
            };
            ImgProfileImg.GestureRecognizers.Add(BuAvatar);

            var avatarFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                CornerRadius = 37.5f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Content = ImgProfileImg
            };
            Grid.SetRow(avatarFrame, 0);
            Grid.SetRowSpan(avatarFrame, 2);
            Grid.SetColumn(avatarFrame, 0);

            TbFullName = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontFamily = (string)GetResource("FontRegular"),
                FontSize = 23,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = accentTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(TbFullName, 0);
            Grid.SetColumn(TbFullName, 1);

            TbTitle = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                FontFamily = (string)GetResource("FontRegular"),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Software Developer",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(TbTitle, 1);
            Grid.SetColumn(TbTitle, 1);

            var profileCardGrid = new Grid { RowSpacing = 0 };
            profileCardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            profileCardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            profileCardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            profileCardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            profileCardGrid.Children.Add(avatarFrame);
            profileCardGrid.Children.Add(TbFullName);
            profileCardGrid.Children.Add(TbTitle);

            var profileCard = new Frame
            {
                Margin = new Thickness(20, 0, 20, -30),
                BackgroundColor = Color.White,
                CornerRadius = 5,
                HasShadow = false,
                HeightRequest = 120,
                Content = profileCardGrid
            };
            Grid.SetRow(profileCard, 1);
            Grid.SetColumnSpan(profileCard, 3);

            var headerContentGrid = new Grid();
            headerContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            headerContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            headerContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerContentGrid.Children.Add(backImage);
            headerContentGrid.Children.Add(pageTitleLabel);
            headerContentGrid.Children.Add(profileCard);

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            Grid.SetColumn(headerGrid, 0);
            headerGrid.Children.Add(headerImage);
            headerGrid.Children.Add(headerContentGrid);

            // Packages and profile information
            var packageIconFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#652159"),
                CornerRadius = 20,
                HasShadow = false,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40
            };
            Grid.SetRow(packageIconFrame, 0);
            Grid.SetRowSpan(packageIconFrame, 2);
            Grid.SetColumn(packageIconFrame, 0);

            var packagesLabel = new Label
            {
                Margin = new Thickness(20, 10, 0, 0),
                FontFamily = (string)GetResource("FontRegular"),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start,
                Text = Translate("Packets"),
                TextColor = accentTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(packagesLabel, 0);
            Grid.SetColumn(packagesLabel, 1);

            TbPackageName = new Label
            {
                Margin = new Thickness(20, 0, 0, 10),
                FontFamily = (string)GetResource("FontMedium"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(TbPackageName, 1);
            Grid.SetColumn(TbPackageName, 1);

            var packagesGrid = new Grid { RowSpacing = 0 };
            packagesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            packagesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            packagesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            packagesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            packagesGrid.Children.Add(packageIconFrame);
            packagesGrid.Children.Add(packagesLabel);
            packagesGrid.Children.Add(TbPackageName);

            BuPackages = new TapGestureRecognizer();
            BuPackages.Tapped += BuPackages_Tapped;
            var packagesFrame = new Frame
            {
                Margin = new Thickness(0, 30, 0, 0),
                Padding = new Thickness(15, 5, 15, 5),
                BackgroundColor = fieldBackgroundColor,
                CornerRadius = 5,
                HasShadow = false,
                Content = packagesGrid
            };
            packagesFrame.GestureRecognizers.Add(BuPackages);
            Grid.SetRow(packagesFrame, 0);
            Grid.SetColumn(packagesFrame, 0);

            var informationLabel = new Label
            {
                FontFamily = (string)GetResource("FontBold"),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = Translate("InformationProfile"),
                TextColor = accentTextColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(informationLabel, 0);
            Grid.SetColumn(informationLabel, 0);

            BuExit = new TapGestureRecognizer();
            BuExit.Tapped += BuExit_Tapped;
            var settingsImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                Source = "ic_settings",
                VerticalOptions = LayoutOptions.Center
            };
            settingsImage.GestureRecognizers.Add(BuExit);
            Grid.SetRow(settingsImage, 0);
            Grid.SetColumn(settingsImage, 1);

            var informationGrid = new Grid();
            informationGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            informationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            informationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            informationGrid.Children.Add(informationLabel);
            informationGrid.Children.Add(settingsImage);
            Grid.SetRow(informationGrid, 1);
            Grid.SetColumn(informationGrid, 0);

            var middleGrid = new Grid
            {
                Margin = new Thickness(20),
                RowSpacing = 20
            };
            middleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            middleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            middleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            middleGrid.Children.Add(packagesFrame);
            middleGrid.Children.Add(informationGrid);
            Grid.SetRow(middleGrid, 1);
            Grid.SetColumn(middleGrid, 0);

            // Form
            var phoneBackground = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = fieldBackgroundColor,
                BorderColor = Color.Transparent,
                CornerRadius = 5,
                HasShadow = false,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            TbPhone = new Entry
            {
                Margin = new Thickness(10, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                FontFamily = (string)GetResource("FontMedium"),
                FontSize = 14,
                Keyboard = Keyboard.Numeric,
                Placeholder = "5XX-XXX-XX-XX",
                PlaceholderColor = placeholderColor,
                ReturnType = ReturnType.Next,
                TextColor = Color.Black
            };
            TbPhone.Behaviors.Add(new XamarinFastEntryBehaviour
            {
                Mask = "###-###-##-##",
                MaxLength = 13
            });

            var phoneGrid = new Grid { HeightRequest = 50 };
            Grid.SetRow(phoneGrid, 2);
            Grid.SetColumn(phoneGrid, 0);
            phoneGrid.Children.Add(phoneBackground);
            phoneGrid.Children.Add(TbPhone);

            var professionBackground = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = fieldBackgroundColor,
                BorderColor = Color.Transparent,
                CornerRadius = 5,
                HasShadow = false,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            TbTitle2 = new Entry
            {
                Margin = new Thickness(10, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                FontFamily = (string)GetResource("FontMedium"),
                FontSize = 14,
                Placeholder = Translate("Profession"),
                PlaceholderColor = placeholderColor,
                ReturnType = ReturnType.Next,
                TextColor = Color.Black
            };

            var professionGrid = new Grid { HeightRequest = 50 };
            Grid.SetRow(professionGrid, 2);
            Grid.SetColumn(professionGrid, 0);
            professionGrid.Children.Add(professionBackground);
            professionGrid.Children.Add(TbTitle2);

            BuSave = new Button
            {
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0),
                BackgroundColor = buttonColor,
                BorderColor = (Color)GetResource("LightColor"),
                BorderWidth = 1,
                CornerRadius = 5,
                FontFamily = (string)GetResource("FontMedium"),
                FontSize = 19,
                HeightRequest = 50,
                Text = Translate("Save"),
                TextColor = Color.White
            };
            BuSave.Clicked += BuSave_Clicked;

            BuChangePassword = new Button
            {
                Margin = new Thickness(0, 5, 0, 0),
                Padding = new Thickness(0),
                BackgroundColor = buttonColor,
                BorderColor = (Color)GetResource("LightColor"),
                BorderWidth = 1,
                CornerRadius = 5,
                FontFamily = (string)GetResource("FontMedium"),
                FontSize = 19,
                HeightRequest = 50,
                Text = Translate("ChangePassword"),
                TextColor = Color.White
            };
            BuChangePassword.Clicked += BuChangePassword_Clicked;
            Grid.SetRow(BuChangePassword, 0);
            Grid.SetColumn(BuChangePassword, 0);

            var changePasswordGrid = new Grid();
            Grid.SetRow(changePasswordGrid, 1);
            Grid.SetColumn(changePasswordGrid, 0);
            changePasswordGrid.Children.Add(BuChangePassword);

            BuSecretText = new TapGestureRecognizer();
            BuSecretText.Tapped += BuSecretText_Tapped;
            var confidentialityLabel = new Label
            {
                FontFamily = (string)GetResource("FontRegular"),
                HorizontalOptions = LayoutOptions.Start,
                Text = Translate("ConfidentialityAgree"),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            confidentialityLabel.GestureRecognizers.Add(BuSecretText);
            Grid.SetRow(confidentialityLabel, 0);
            Grid.SetColumn(confidentialityLabel, 0);

            BuDistanceSalesContactText = new TapGestureRecognizer();
            BuDistanceSalesContactText.Tapped += BuDistanceSalesContactText_Tapped;
            var distanceSalesLabel = new Label
            {
                FontFamily = (string)GetResource("FontRegular"),
                HorizontalOptions = LayoutOptions.End,
                Text = Translate("DistanceSalesContact"),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            distanceSalesLabel.GestureRecognizers.Add(BuDistanceSalesContactText);
            Grid.SetRow(distanceSalesLabel, 0);
            Grid.SetColumn(distanceSalesLabel, 1);

            var documentsGrid = new Grid { VerticalOptions = LayoutOptions.EndAndExpand };
            Grid.SetRow(documentsGrid, 2);
            Grid.SetColumn(documentsGrid, 0);
            documentsGrid.Children.Add(confidentialityLabel);
            documentsGrid.Children.Add(distanceSalesLabel);

            var formStack = new StackLayout();
            formStack.Children.Add(phoneGrid);
            formStack.Children.Add(professionGrid);
            formStack.Children.Add(BuSave);
            formStack.Children.Add(changePasswordGrid);
            formStack.Children.Add(documentsGrid);

            var formScroll = new ScrollView
            {
                Margin = new Thickness(20, 0, 20, 20),
                Content = formStack
            };
            Grid.SetRow(formScroll, 2);
            Grid.SetColumn(formScroll, 0);

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(180) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mainGrid.Children.Add(headerGrid);
            mainGrid.Children.Add(middleGrid);
            mainGrid.Children.Add(formScroll);

            // Loading overlay
            AnimationView = new Lottie.Forms.AnimationView
            {
                Margin = new Thickness(70, 0),
                Animation = "loading_crop.json",
                AutoPlay = true,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Loop = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var overlayView = new ContentView
            {
                BackgroundColor = (Color)GetResource("OverlayColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = AnimationView
            };
            overlayView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var rootGrid = new Grid();
            rootGrid.Children.Add(mainGrid);
            rootGrid.Children.Add(overlayView);

            Content = rootGrid;
        }
        #endregion

        #region Private Methods
        public async void GetProfile()
        {
            // The success and error callbacks both hide the loading UI, so the overlay only clears
            // once the request ends. If data is null, the error popup is shown and the overlay
            // stays visible.
            GetController<ProfileController>().GetProfile((data) =>
            {
                UserInformation = data;
                if (UserInformation == null)
                {
                    CommonHelper.PopUpError(TranslateHelper.Translate("UserNotFound"));
                    return;
                }
                TbFullName.Text = UserInformation.Name + " " + UserInformation.Surname;

                // The stored phone arrives with the country code, and it is stripped before
                // display so it fits the 10-digit mask.
                TbPhone.Text = RemovePhoneCodeNumber(UserInformation.Phone);

                AnimationView.IsVisible = false;
                LoadingService.Instance.IfLoading = false;
                OverlayColor.IsVisible = false;
            }, (error) =>
            {
                AnimationView.IsVisible = false;
                LoadingService.Instance.IfLoading = false;
                OverlayColor.IsVisible = false;
                CommonHelper.PopUpErrorWSMessage(error);
            });
        }
        #endregion

        #region Event
        private void BuBack_Tapped(object sender, EventArgs e)
        {
            // IsBusy is set and cleared straight away, so the overlay bound to IsBusy shows for no
            // visible time. The OverlayColor and AnimationView flags set here control what is
            // actually shown.
            IsBusy = true;
            OverlayColor.IsVisible = true;
            AnimationView.IsVisible = true;

            IsBusy = false;
            BackPageService.Instance.IfBackPage = true;
            Navigation.PopAsync();
        }

        private async void BuAvatar_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;
            OverlayColor.IsVisible = true;
            AnimationView.IsVisible = true;

            IsBusy = false;
            try
            {
                // The Action button is labelled Camera, but the code below always picks from the
                // gallery.
                var action = await new ObmeVoActionPopup(CancelTitle: TranslateHelper.Translate("Cancel"),
                                                                        CancelColor: "#623B5A",
                                                                        ActionTitle: TranslateHelper.Translate("Camera"),
                                                                        ActionColor: "#623B5A",
                                                                        ContentText: TranslateHelper.Translate("SelectYourPhotoLoadPlatform"));

                if (action.PopupResult)
                {
                    if (action.ClickType == ObmeVoActionPopup.ActionClickType.Cancel)
                        return;

                    Plugin.Media.Abstractions.MediaFile imagefile = null;

                    imagefile = await MediaHelper.GetUploadImageWithCropper(MediaHelper.MediaType.Gallery);
                    if (imagefile == null)
                        return;
                    // Focus is moved to the phone entry before the cropper is pushed.
                    TbPhone.Focus();
                    // Awaits the crop result from the modal page. ReturnData is the cropped image
                    // encoded as base64.
                    ObmeVoResult result = await App.Current.MainPage.Navigation.PushModalAsync(new CropPage(imagefile.Path));
                    if (result.Status == PopupReturnStatus.Completed)
                    {
                        if (string.IsNullOrEmpty(result.ReturnData))
                            return;

                        ImportMedia import = new ImportMedia();
                        import.Subject = Models.Enum.MediaSubject.UserThumbnailPhoto;

                        if (ImgProfileImg == null)
                            ImgProfileImg = new Image();

                        import.ByteArray = Convert.FromBase64String(result.ReturnData);
                        ImgProfileImg.Source = ImageSource.FromStream(() => new MemoryStream(import.ByteArray));
                        // Keeps the base64 text, not the bytes, because both the Save check and
                        // the request body use the string.
                        ImageByteArray = result.ReturnData;
                    }
                    else if (result.Status == PopupReturnStatus.Canceled)
                    {
                        // The Canceled and any other status return early and skip the loading
                        // cleanup at the end of the method.
                        return;
                    }
                    else
                    {
                        return;
                    }
                    AnimationView.IsVisible = false;
                    LoadingService.Instance.IfLoading = false;
                    OverlayColor.IsVisible = false;
                }
                else
                {
                    AnimationView.IsVisible = false;
                    LoadingService.Instance.IfLoading = false;
                    OverlayColor.IsVisible = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                // The exception is serialized so its full detail is attached to the crash report
                // next to the method name.
                var result = JsonConvert.SerializeObject(ex);
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Exception" , result.ToString () },
                    { "Method", System.Reflection.MethodBase.GetCurrentMethod ().Name },
                });
            }
            // Runs after a catch, and after the paths that already cleaned up, but not after the
            // early returns above.
            AnimationView.IsVisible = false;
            LoadingService.Instance.IfLoading = false;
            OverlayColor.IsVisible = false;
        }
        
        public  void BuSecretText_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;
            OverlayColor.IsVisible = true;
            AnimationView.IsVisible = true;

            IsBusy = false;
            // Marks loading as active while the browser opens. It is reset after Open returns or
            // throws.
            LoadingService.Instance.IfLoading = true;
            try
            {
                ObmeVo.Common.Helpers.Validations.BrowserHelper.Open("https://www.farmsupplier.example/contracts/product-terms.pdf");
            }
            catch (Exception ex)
            {
                var result = JsonConvert.SerializeObject(ex);
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Exception" , result.ToString () },
                    { "Method", System.Reflection.MethodBase.GetCurrentMethod ().Name },
                });
            }
            AnimationView.IsVisible = false;
            LoadingService.Instance.IfLoading = false;
            OverlayColor.IsVisible = false;
        }
        public  void BuDistanceSalesContactText_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;
            OverlayColor.IsVisible = true;
            AnimationView.IsVisible = true;

            IsBusy = false;

            LoadingService.Instance.IfLoading = true;
            try
            {
                ObmeVo.Common.Helpers.Validations.BrowserHelper.Open("https://www.farmsupplier.example/privacy-notice/");
            }
            catch (Exception ex)
            {
                var result = JsonConvert.SerializeObject(ex);
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Exception" , result.ToString () },
                    { "Method", System.Reflection.MethodBase.GetCurrentMethod ().Name },
                });
            }
            AnimationView.IsVisible = false;
            LoadingService.Instance.IfLoading = false;
            OverlayColor.IsVisible = false;
        }
        private async void BuSave_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;
            OverlayColor.IsVisible = true;
            AnimationView.IsVisible = true;

            IsBusy = false;
            // A photo is required before saving. ImageByteArray is only set after a successful
            // crop in BuAvatar_Tapped, so the user must pick a new photo on every visit before
            // Save succeeds.
            if (string.IsNullOrEmpty(ImageByteArray))
            {
                CommonHelper.PopUpError(TranslateHelper.Translate("UploadYourProfilePhoto"));
                LoadingService.Instance.IfLoading = false;
                AnimationView.IsVisible = false;
                OverlayColor.IsVisible = false;
                return;
            }
            // Only null is rejected here. An empty string, for example after clearing the box,
            // passes and is sent as the title.
            if (TbTitle2.Text == null)
            {
                CommonHelper.PopUpError(TranslateHelper.Translate("EnterYourProfession"));
                LoadingService.Instance.IfLoading = false;
                AnimationView.IsVisible = false;
                OverlayColor.IsVisible = false;
                return;
            }

            ProfileUpdateRequestWS profileupdate = new ProfileUpdateRequestWS
            {
                Title = TbTitle2.Text
            };
            if (!string.IsNullOrEmpty(ImageByteArray))
            {
                // Assumes ImageByteArray holds at least four characters, since Substring(0, 4)
                // throws on a shorter string. A value starting with "aHR0" is treated as not a
                // fresh photo and is left out of the request; only other values are sent as
                // Base64Photo.
                bool isfull = ImageByteArray.Substring(0, 4) == "aHR0" ? false : true;
                if (!isfull)
                {
                    profileupdate.Base64Photo = ImageByteArray;
                }
            }
            profileupdate.Phone = SetPhoneCodeNumber(TbPhone.Text);
            // The saved phone must be exactly 12 characters after the country code is prefixed.
            // Example: "5321234567" (10 digits) becomes "905321234567" (12). Any mask dashes left
            // in the text make it longer, so it is rejected here.
            if (profileupdate.Phone.Length != 12)
            {
                CommonHelper.PopUpError(TranslateHelper.Translate("LogIn_PhoneInvalid"));
                LoadingService.Instance.IfLoading = false;
                AnimationView.IsVisible = false;
                OverlayColor.IsVisible = false;
                return;
            }
            GetController<ProfileController>().SetProfile(profileupdate, (data) =>
            {
                // The same "aHR0" prefix test as when building the request. The displayed image is
                // replaced only when the stored value was sent as a photo.
                if (!string.IsNullOrEmpty(ImageByteArray))
                {
                    bool isfull = ImageByteArray.Substring(0, 4) == "aHR0" ? false : true;
                    if (!isfull)
                        ImgProfileImg.Source = CommonHelper.GetFullImageUrl(ImageByteArray);
                }
                // Stores the masked text as the user sees it, not the prefixed number sent to the
                // server. The local copy and the server copy can therefore differ in format.
                UserInformation.Title = TbTitle2.Text;
                UserInformation.Phone = TbPhone.Text;
                // A field-by-field copy is what gets persisted locally, so any new UserInformation
                // field must be added here or it will be dropped from local storage.
                UserInformation profile = new UserInformation()
                {
                    Email = UserInformation.Email,
                    Name = UserInformation.Name,
                    Surname = UserInformation.Surname,
                    Guid = UserInformation.Guid,
                    WhatsappMessageAllow = UserInformation.WhatsappMessageAllow,
                    Phone = UserInformation.Phone,
                    Operator = UserInformation.Operator,
                    SubscriptionStatus = UserInformation.SubscriptionStatus,
                    SubscriptionStatusName = UserInformation.SubscriptionStatusName,
                    Profession = UserInformation.Profession,
                    Title = UserInformation.Title,
                    PhotoThumbnailPath = UserInformation.PhotoThumbnailPath,
                    PhotoPath = UserInformation.PhotoPath,
                    MemberShipDate = UserInformation.MemberShipDate
                };
                CommunicationUserInfo.Instance.SaveLocal(profile);
                // The header avatar on the main page is updated only when this setting is true.
                if (CrossSettings.Current.GetValueOrDefault(Constants.AvatarPathFromGallery, false) == true)
                {
                    MainPage.Current.AvatarImage.Source = ImgProfileImg.Source;
                }

                AnimationView.IsVisible = false;
                LoadingService.Instance.IfLoading = false;
                OverlayColor.IsVisible = false;
                CommonHelper.PopUpInfo(TranslateHelper.Translate("UpdateSucceedMessage"));
            },(error)=> {
                CommonHelper.PopUpErrorWSMessage(error);
                AnimationView.IsVisible = false;
                LoadingService.Instance.IfLoading = false;
                OverlayColor.IsVisible = false;
            });
        }
        private string RemovePhoneCodeNumber(string phone)
        {
            CountryRegion region = new CountryRegion();
            region.Name = "Türkiye";
            region.PhoneCode = "+90";
            // Keeps only the digits after "+", so "+90" gives "90". This value is later reused by
            // SetPhoneCodeNumber.
            CountryPhoneCode = region.PhoneCode.Split('+')[1];
            // Replace removes every occurrence of the code, not only the leading one. Example:
            // phone "905329012345" becomes "+90905329012345", and removing all "90" leaves
            // "+532012345". Both the added prefix and any "90" inside the number are removed.
            return (region.PhoneCode + phone).Replace(CountryPhoneCode, "").Trim();
        }
        private string SetPhoneCodeNumber(string phone)
        {
            // Prefixes CountryPhoneCode with no separator. That field is set by
            // RemovePhoneCodeNumber, so its value here depends on whether GetProfile has already
            // filled the phone box. Throws if phone is null, for example when TbPhone is empty.
            return phone.Insert(0, CountryPhoneCode);
        }

        private  async void BuChangePassword_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;
            OverlayColor.IsVisible = true;
            AnimationView.IsVisible = true;
            IsBusy = false;

            await App.Current.MainPage.Navigation.PushModalAsync(new ChangePasswordPage());

            AnimationView.IsVisible = false;
            LoadingService.Instance.IfLoading = false;
            OverlayColor.IsVisible = false;
        }

        #endregion

        private async void BuPackages_Tapped(object sender, EventArgs e)
        {
            // Passes the current UserInformation, which is null until GetProfile succeeds.
            await App.Current.MainPage.Navigation.PushModalAsync(new PackageListPage(UserInformation));
        }

        private async void BuExit_Tapped(object sender, EventArgs e)
        {
            var action = await new ObmeVoActionPopup(CancelTitle: TranslateHelper.Translate("Cancel"),
                                                                        CancelColor: "#623B5A",
                                                                        ActionTitle: TranslateHelper.Translate("OK"),
                                                                        ActionColor: "#623B5A",
                                                                        ContentText: TranslateHelper.Translate("LogoutConfirmationMessage"));

            if (action.PopupResult)
            {
                if (action.ClickType == ObmeVoActionPopup.ActionClickType.Cancel)
                {
                    return;
                }
                else if (action.ClickType == ObmeVoActionPopup.ActionClickType.Action)
                {
                    IsBusy = true;
                    OverlayColor.IsVisible = true;
                    AnimationView.IsVisible = true;
                    // The overlay stays shown until logout completes. The flags are reset
                    // afterwards even though the page may no longer be shown.
                    await ObmeVo.Mobile.Common.Utilities.LoginUtility.Logout();
                    AnimationView.IsVisible = false;
                    OverlayColor.IsVisible = false;
                    IsBusy = false;
                }
            }
        }
    }
}
