/*
 * Builds the first-run tutorial by giving the XAML-declared _tutorialView a list of five slides
 * and the action to run when it finishes. Finishing stores IsFirst as the text "true" and the
 * default avatar key "yesil", then makes a NavigationPage around LoginPage the new root page.
 */
using System;
using System.Collections.Generic;
using ObmeVo.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    /// <summary>
    /// One tutorial slide. CoverImgUrl holds a short name such as "tutorial_01", not a full
    /// address, and Description holds localized text from AppResources.
    /// </summary>
    public class Tutorial
    {
        public int Index { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string CoverImgUrl { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialView : ContentPage
    {
        public TutorialView()
        {
            InitializeComponent();
            // The settings are written before MainPage is replaced, so LoginPage and later pages
            // read the updated values.
            _tutorialView.FinishAction = () =>
            {
                Settings.IsFirst = "true";
                Settings.PhotoAvatar = "yesil";
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            };
            // Index changes are received and ignored.
            _tutorialView.ChangeIndex = (index) =>
            {
            };
            // Slides are added in order, with tutorial_01 to tutorial_05 as covers and
            // TutorialText1 to TutorialText5 as text.
            var tutorials = new List<Tutorial>();
            tutorials.Add(new Tutorial
            {
                CoverImgUrl = "tutorial_01",
                Index = 0,
                Title = "TEAMWORKS",
                Description = AppResources.TutorialText1
            });
            tutorials.Add(new Tutorial
            {
                CoverImgUrl = "tutorial_02",
                Index = 1,
                Title = "STRAGEY",
                Description = AppResources.TutorialText2
            });
            tutorials.Add(new Tutorial
            {
                CoverImgUrl = "tutorial_03",
                Index = 0,
                Title = "TEAMWORKS",
                Description = AppResources.TutorialText3
            });
            tutorials.Add(new Tutorial
            {
                CoverImgUrl = "tutorial_04",
                Index = 1,
                Title = "STRAGEY",
                Description = AppResources.TutorialText4
            });
            tutorials.Add(new Tutorial
            {
                CoverImgUrl = "tutorial_05",
                Index = 2,
                Title = "START UP",
                Description = AppResources.TutorialText5
            });
            // The view gets the whole list in one assignment, after all five slides are in it.
            _tutorialView.Tutorials = tutorials;
        }
    }
}
