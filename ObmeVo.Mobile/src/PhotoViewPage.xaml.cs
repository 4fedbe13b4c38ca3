/*
 * Lets the user take or pick a photo, crop it, upload the cropped bytes and show the image the
 * server returns, then asks for a choice in a popup and reports it before the page resets.
 * BuCamera_Clicked and BuGallery_Clicked start SetupTake or SetupSelect, and the cropper's Success
 * callback hands the bytes to CutImage. CutImage stores the reply in _media, switches from
 * StartPanel to FinishPanel and pushes the popup. The popup's messages, subscribed in OnAppearing,
 * run DeleteMe and restore the start panel. BuSave_Clicked runs Kaydet, which relies on _media
 * from an earlier successful upload, while Constants.UserInfo supplies the token and credit text
 * and may be replaced by server replies.
 */
using ObmeVo.Shared.Helpers;
using ObmeVo.Mobile.Pages.Templates;
using ObmeVo.Mobile.Resources;
using ObmeVo.Shared.Models.ResponseModels;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Stormlion.ImageCropper;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhotoViewPage : ContentPage
	{
		/// <summary>
		/// Backing field for BgImg; because BindingContext is the page itself, the setter's
		/// OnPropertyChanged refreshes the XAML binding.
		/// </summary>
		string bgImg;
		public string BgImg
		{
			get { return bgImg; }
			set { bgImg = value; OnPropertyChanged("BgImg"); }
		}
		/// <summary>
		/// Shared client used only by CutImage; the bearer token is read from Constants.UserInfo
		/// once here, while DeleteMe and Kaydet build new clients with the token current at call
		/// time.
		/// </summary>
		HttpClient _client;
		/// <summary>
		/// Reply of the last successful upload; null until CutImage succeeds, so a save before any
		/// upload throws inside Kaydet's try and shows the error alert.
		/// </summary>
		ObmeVo.Shared.Entities.Media _media;

		public PhotoViewPage()
		{
			InitializeComponent();
			BindingContext = this;
			_client = new HttpClient();
			_client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			_client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);

			// The busy state and animation are switched on and straight off again, so the page
			// opens idle with only the start panel visible.
			IsBusy = true;
			AnimationView.Play();
			BgImg = "img_selected_bg";
			IsBusy = false;
			AnimationView.Pause();
			StartPanel.IsVisible = true;
			FinishPanel.IsVisible = false;
			// Built from the package's credit value and the user's credit, for example CreditValue
			// 5 and Credit 20 give "Crop - 5/20".
			TbPackageDetail.Text = "Crop - " + Constants.UserInfo.Package.CreditValue + "/" + Constants.UserInfo.Credit;
		}
		/// <summary>
		/// Tells the server which choice was made (1 when liked is true, else 0) and replaces UserInfo
		/// with a successful reply. The reply carries no usable token, so the stored one is put back.
		/// </summary>
		private async Task DeleteMe(bool liked)
		{
			IsBusy = true;
			int choice = 0;
			if (liked)
			{
				choice = 1;
			}
			try
			{
				using (var client = new HttpClient())
				{
					client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);
					// The choice goes in the URL path, such as User/DeleteMe/1; a non-success
					// status leaves UserInfo unchanged without an alert, as only exceptions reach
					// the catch.
					var request = await client.GetAsync(Constants.BASEURI + "User/DeleteMe/" + choice);
					if (request.IsSuccessStatusCode)
					{
						// The ?? keeps the previous UserInfo when the body deserializes to null,
						// such as a literal null body.
						Constants.UserInfo = JsonConvert.DeserializeObject<LoginResponseModel>(await request.Content.ReadAsStringAsync()) ?? Constants.UserInfo;
						Constants.UserInfo.Token = Settings.Token;
					}
				}
			}
			catch
			{
				await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
			}
			IsBusy = false;
		}
		protected async override void OnAppearing()
		{
			base.OnAppearing();
			// Both popup results lead here: "SaveMood" calls DeleteMe with 1 and "InfoWait" with
			// 0, then the page resets to the start state with the preview cleared. Only the page
			// shown listens, so one answer is handled once.
			MessagingCenter.Subscribe<string>(this, "SaveMood", async (arg) =>
			{
				await DeleteMe(true);
				// Rebuilt after DeleteMe because the reply may have replaced UserInfo with new
				// package and credit values.
				TbPackageDetail.Text = "Crop - " + Constants.UserInfo.Package.CreditValue + "/" + Constants.UserInfo.Credit;
				StartPanel.IsVisible = true;
				FinishPanel.IsVisible = false;
				ImageViewer.Source = null;
			});
			MessagingCenter.Subscribe<string>(this, "InfoWait", async (arg) =>
			{
				await DeleteMe(false);
				TbPackageDetail.Text = "Crop - " + Constants.UserInfo.Package.CreditValue + "/" + Constants.UserInfo.Credit;
				StartPanel.IsVisible = true;
				FinishPanel.IsVisible = false;
				ImageViewer.Source = null;
			});
			// Prepares the media plugin that SetupSelect and SetupTake query; it runs on every
			// appearance of the page.
			await CrossMedia.Current.Initialize();
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// A page left behind stops listening; OnAppearing subscribes again if it comes back.
			MessagingCenter.Unsubscribe<string>(this, "SaveMood");
			MessagingCenter.Unsubscribe<string>(this, "InfoWait");
		}
		private async void SetupSelect()
		{
			IsBusy = true;
			// The short await yields once before the checks run, so the busy state can take effect
			// first.
			await Task.Delay(100);
			// Without photo picking, the camera permission is checked and the app settings are
			// opened if it is not granted; the alert then shows and the page pops to root without
			// picking.
			if (!CrossMedia.Current.IsPickPhotoSupported)
			{
				var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
				if (status != PermissionStatus.Granted)
				{
					CrossPermissions.Current.OpenAppSettings();
				}
				await DisplayAlert("No Camera", ":( No camera available.", "OK");
				IsBusy = false;
				AnimationView.Pause();
				await Navigation.PopToRootAsync();
				return;
			}
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Task.Delay(100);
				// A cancelled pick returns null, which ends the flow by clearing the busy state
				// and popping to root.
				var selected = await CrossMedia.Current.PickPhotoAsync();
				if (selected == null)
				{
					IsBusy = false;
					AnimationView.Pause();
					await Navigation.PopToRootAsync();
					return;
				}
				var cropper = new ImageCropper()
				{
					Success = (imageFile) =>
					{
						// CutImage changes the page, alerts and navigates, so it runs on the UI
						// thread; its upload does not block it.
						Device.BeginInvokeOnMainThread(() =>
						{
							CutImage(File.ReadAllBytes(imageFile));
						});
					},
					Faiure = async () =>
					{
						IsBusy = false;
						AnimationView.Pause();
						await Navigation.PopToRootAsync();
					},
				};
				// The cropper is shown over this page for the picked file's path; the flow goes on
				// only through Success or Faiure.
				cropper.Show(this, selected.Path);
			});
		}
		private async void SetupTake()
		{
			IsBusy = true;
			await Task.Delay(100);
			// Both a camera and capture support are required; if either is missing, the same exit
			// as in SetupSelect is taken.
			if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
			{
				var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
				if (status != PermissionStatus.Granted)
				{
					CrossPermissions.Current.OpenAppSettings();
				}
				await DisplayAlert("No Camera", ":( No camera available.", "OK");
				IsBusy = false;
				AnimationView.Pause();
				await Navigation.PopToRootAsync();
				return;
			}
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Task.Delay(100);
				var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
				{
					DefaultCamera = CameraDevice.Rear
				});
				if (file == null)
				{
					IsBusy = false;
					AnimationView.Pause();
					await Navigation.PopToRootAsync();
					return;
				}
				var cropper = new ImageCropper()
				{
					Success = (imageFile) =>
					{
						// CutImage posts its own view changes to the main thread with
						// BeginInvokeOnMainThread once the upload is done.
						CutImage(File.ReadAllBytes(imageFile));
					},
					Faiure = async () =>
					{
						IsBusy = false;
						AnimationView.Pause();
						await Navigation.PopToRootAsync();
					},
					PageTitle = "ObmeVo",
				};
				cropper.Show(this, file.Path);
			});
		}
		private async void CutImage(byte[] imageData)
		{
			IsBusy = true;
			await Task.Delay(100);
			try
			{
				using (var content = new MultipartFormDataContent())
				{
					// The cropped bytes are sent as one form part named image_file with the file
					// name file.jpg.
					content.Add(new ByteArrayContent(imageData), "image_file", "file.jpg");
					using (var request = await _client.PostAsync(Constants.BASEURI + "User/AddMedia", content))
					{
						if (request.StatusCode == HttpStatusCode.Unauthorized)
						{
							// On 401 the app is sent back to login, and nothing more is shown here.
							Application.Current.MainPage = new NavigationPage(new LoginPage());
							return;
						}
						if (request.IsSuccessStatusCode)
						{
							var json = await request.Content.ReadAsStringAsync();

							var media = JsonConvert.DeserializeObject<ObmeVo.Shared.Entities.Media>(json);
							// Kept for Kaydet, which downloads the image again from this object's
							// MediaUrl.
							_media = media;
							Device.BeginInvokeOnMainThread(async () =>
							{
								ImageViewer.Source = media.MediaUrl;
								StartPanel.IsVisible = false;
								FinishPanel.IsVisible = true;
								IsBusy = false;
								// The popup's answer comes back through the "SaveMood" or
								// "InfoWait" messages subscribed in OnAppearing.
								await PopupNavigation.Instance.PushAsync(new PositiveAndNegativePage(), true);
								AnimationView.Pause();
								// The extra alert shows only when UserInfo.Age is exactly 1, after
								// the popup has been pushed.
								if (Constants.UserInfo.Age == 1)
								{
									await DisplayAlert(AppResources.Watermark, AppResources.Pak, AppResources.OkText);
								}
							});
						}
						else
						{
							// The server's response body becomes the alert text, and the page then
							// pops to root.
							var message = await request.Content.ReadAsStringAsync();
							Device.BeginInvokeOnMainThread(async () =>
							{
								IsBusy = false;
								await DisplayAlert(AppResources.ErrorTitle, message, AppResources.OkText);
								AnimationView.Pause();
								await Navigation.PopToRootAsync();
							});
						}
					}
				}
			}
			catch
			{
				// Exceptions from the upload or deserialization end here and pop to root; the
				// blocks posted with BeginInvokeOnMainThread run later and are outside this
				// handler.
				IsBusy = false;
				await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
				AnimationView.Pause();
				await Navigation.PopToRootAsync();
			}
		}
		private void BuSave_Clicked(object sender, EventArgs e)
		{
			Kaydet();
		}
		/// <summary>
		/// Downloads the processed image, saves it to the device album, and then refreshes UserInfo
		/// from a successful server reply, restoring the locally stored token.
		/// </summary>
		private async void Kaydet()
		{
			IsBusy = true;
			try
			{
				using (WebClient myWebClient = new WebClient())
				{
					// The bytes come from _media.MediaUrl, not from ImageViewer, and are handed to
					// the platform's ISavePhotosToAlbum service.
					byte[] downloadData = await myWebClient.DownloadDataTaskAsync(_media.MediaUrl);
					DependencyService.Get<SettingService.ISavePhotosToAlbum>().SavePhotosWithStream(downloadData);
				}
				using (var client = new HttpClient())
				{
					client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);
					// Reached only if the album save did not throw; a non-success status here
					// still ends with the success alert, because only exceptions reach the catch.
					var request = await client.GetAsync(Constants.BASEURI + "Auth/AddLoginLog");
					if (request.IsSuccessStatusCode)
					{
						Constants.UserInfo = JsonConvert.DeserializeObject<LoginResponseModel>(await request.Content.ReadAsStringAsync()) ?? Constants.UserInfo;
						Constants.UserInfo.Token = Settings.Token;
					}
				}
				IsBusy = false;
				await DisplayAlert(AppResources.SuccessTitle, AppResources.SaveText, AppResources.OkText);
			}
			catch
			{
				IsBusy = false;
				await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
			}
		}

		private async void BuBack_Tapped(object sender, EventArgs e)
		{
			// Pops just this page, while the failure paths elsewhere pop to the root.
			await Navigation.PopAsync();
		}

		private void BuCamera_Clicked(object sender, EventArgs e)
		{
			SetupTake();
		}

		private void BuGallery_Clicked(object sender, EventArgs e)
		{
			SetupSelect();
		}
	}
}
