/*
 * Builds the profile page's view tree in code: a header with the avatar card, a tappable packages
 * panel, a scrollable phone and profession form, and a loading overlay whose visibility is bound
 * to IsBusy. Controls that other members read are stored in fields, and their tap or click
 * handlers are attached here.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFastEntrySample.FastEntry;
using ObmeVo.Mobile.Helpers;

namespace ObmeVo.Mobile.Pages
{
    public partial class ProfilePage : ContentPage
    {
        #region Controls
        private TapGestureRecognizer BuBack;
        private Image ImgProfileImg;
        private TapGestureRecognizer BuAvatar;
        private Label TbFullName;
        private Label TbTitle;
        private TapGestureRecognizer BuPackages;
        private Label TbPackageName;
        private TapGestureRecognizer BuExit;
        /// <summary>
        /// The entry's mask "###-###-##-##" allows 13 characters: ten digits plus three dashes.
        /// </summary>
        private Entry TbPhone;
        private Entry TbTitle2;
        private Button BuSave;
        private Button BuChangePassword;
        private TapGestureRecognizer BuSecretText;
        private TapGestureRecognizer BuDistanceSalesContactText;
        private Lottie.Forms.AnimationView AnimationView;
        #endregion

        #region Layout
        private static object GetResource(string key)
        {
            var value = Application.Current.Resources[key];
            // The fonts are declared with OnPlatform: as in XAML, this platform's value is given.
            return value is OnPlatform<string> onPlatform ? (string)onPlatform : value;
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// This must run before any of the control fields are read, because it is what assigns
        /// them.
        /// </summary>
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
    }
}
