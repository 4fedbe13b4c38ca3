/*
 * Runs a 3D Secure card payment inside a WebView and completes the order once the bank flow ends.
 * The constructor posts the payment request data to the provider's URL and loads the returned HTML
 * into PayBrowser. From then on, navigation events drive the page. When the browser reaches the
 * order-result endpoint, the JSON it shows is scraped from the page body, cleaned per platform and
 * read as a ReturnMessageModel. On success, the selected package is sent to the order-complete
 * endpoint with the user's bearer token, and the returned user data replaces the stored session
 * before the app returns to its root page.
 */
using ObmeVo.Mobile.Helpers;
using ObmeVo.Shared.Entities;
using ObmeVo.Shared.Models;
using ObmeVo.Shared.Models.RequestModels;
using ObmeVo.Shared.Models.ResponseModels;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class _3dSecurePage : ContentPage
	{
		/// <summary>
		/// Holds the provider URL and the form-encoded body that CallPaySite posts to start the
		/// bank flow.
		/// </summary>
		PaymentResponse _paymentResponse;
		/// <summary>
		/// Used only for the order-complete call; it carries the JSON accept header and the token
		/// of the user signed in when the page was created.
		/// </summary>
		HttpClient _client;
        Package package;
        /// <summary>
        /// Builds the page and starts the payment at once; the package passed in is the one
        /// recorded when the payment succeeds.
        /// </summary>
        public _3dSecurePage(PaymentResponse paymentResponse, Package package)
		{
			InitializeComponent();
			this.BindingContext = this;

			_paymentResponse = paymentResponse;
            this.package = package;
            // The page stays busy until the first page finishes loading in the browser.
            IsBusy = true;

			// The handlers are attached before CallPaySite runs, so they already see the first
			// load of the provider's HTML.
			PayBrowser.Navigated += PayBrowser_Navigated;
			PayBrowser.Navigating += PayBrowser_Navigating;

            _client = new HttpClient();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);

            // This is an async void call, so the constructor returns before the post finishes; its
            // failures are handled inside CallPaySite.
            CallPaySite();
		}

		/// <summary>
		/// Every new page load marks the page busy; PayBrowser_Navigated clears the flag again.
		/// </summary>
		private void PayBrowser_Navigating(object sender, WebNavigatingEventArgs e)
		{
			IsBusy = true;
		}

		private async void PayBrowser_Navigated(object sender, WebNavigatedEventArgs e)
		{
			try
			{
				// Waits briefly after each completed load before clearing the busy flag.
				await Task.Delay(100);
				IsBusy = false;

				// Pages of the bank flow only clear the busy flag; only the order-result endpoint,
				// matched anywhere in the URL, is parsed.
				if(e.Url.Contains("https://api.shop.example/api/Order/ProcessOrderResult"))
				{
                    // The browser shows the raw JSON result wrapped in a pre element, so the
                    // body's HTML is that wrapper plus the JSON.
                    var val = await PayBrowser.EvaluateJavaScriptAsync("document.body.innerHTML" );
                    // Each platform returns the script result with different escaping, so the
                    // cleanup differs; on any other platform nothing further happens here.
                    if (Device.RuntimePlatform == "Android")
                    {
                        // On Android the result comes back as an escaped string, so after every
                        // backslash is removed the tag can still appear as u003Cpre or u003C/pre;
                        // both the plain and the u003C forms are stripped.
                        string jsonStr = val.Replace(@"<pre style=""word-wrap: break-word; white-space: pre-wrap;"">", string.Empty);

                        jsonStr = jsonStr.Replace("</pre>", string.Empty);
                        jsonStr = jsonStr.Replace(@"\", string.Empty);
                        jsonStr = jsonStr.Replace(@"u003Cpre style=""word-wrap: break-word; white-space: pre-wrap;"">", string.Empty);
                        jsonStr = jsonStr.Replace("u003C/pre>", string.Empty);

                        ReturnMessageModel messageModel;
                        // A value the browser turned into a link breaks the JSON, so it is
                        // replaced by an empty string. Example: {"Message":<a dir="auto"
                        // href="x">x</a>,"IsSuccess":true} is cut before "<a", resumes at the
                        // comma after "a>", and becomes {"Message":"","IsSuccess":true}.
                        if (jsonStr.Contains("<a dir"))
                        {
                            var beforeLink = jsonStr.Substring(0, jsonStr.IndexOf("<a"));
                            int afterLinkIndex = jsonStr.IndexOf("a>,") + 2;
                            var afterLink = jsonStr.Substring(afterLinkIndex, jsonStr.Length - afterLinkIndex);
                            jsonStr = beforeLink + "\"\"" + afterLink;
                            messageModel = JsonConvert.DeserializeObject<ReturnMessageModel>(jsonStr);
                        }
                        else
                        {
                            messageModel = JsonConvert.DeserializeObject<ReturnMessageModel>(jsonStr);
                        }
                        // This is null when the cleaned text is empty or the JSON literal null;
                        // malformed JSON throws instead and ends in the catch block.
                        if (messageModel == null)
                        {
                            await Navigation.PopAsync();
                            await DisplayAlert("Hata", "Ödeme sırasında hata oluştu", "Tamam");
                            return;
                        }

                        // Only a successful payment reaches the order-complete call, and the page
                        // stays busy while that call runs.
                        if (messageModel.IsSuccess)
                        {
                            IsBusy = true;

                            OrderCompalateRequestModel requestModel = new OrderCompalateRequestModel();
                            requestModel.SelectedPackage = package;
                            Uri httpUri = new Uri(string.Format(Constants.BASEURI + "User/OrderComplate", string.Empty));
                            var httpContent = new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");
                            // Sends the selected package, authorised by the token set in the
                            // constructor.
                            HttpResponseMessage message = await _client.PostAsync(httpUri, httpContent);
                            if (message.IsSuccessStatusCode)
                            {
                                LoginResponseModel model = JsonConvert.DeserializeObject<LoginResponseModel>(await message.Content.ReadAsStringAsync());
                                // The response replaces the stored user info but keeps the current
                                // IP and the stored token. The user is marked as logged in, both
                                // in Settings and in Constants.UserInfo.
                                model.Ip = Constants.UserInfo.Ip;
                                model.Token = Settings.Token;
                                Settings.UserInfo = JsonConvert.SerializeObject(model);
                                Settings.IsLogin = "true";
                                Constants.UserInfo = model;
                            }
                            else
                            {
                                // The order was not completed, so the payment is not shown as successful.
                                IsBusy = false;
                                await Navigation.PopAsync();
                                await DisplayAlert("Hata", "Ödeme sırasında hata oluştu", "Tamam");
                                return;
                            }

                            IsBusy = false;

                            // Success returns to the root page, while every failure path pops only
                            // this page, going back one step.
                            await Navigation.PopToRootAsync();
                            await DisplayAlert("Başarılı", "Ödeme başarılı", "Tamam");
                        }
                        else
                        {
                            // Covers a result whose IsSuccess is false.
                            await Navigation.PopAsync();
                            await DisplayAlert("Hata", "Ödeme sırasında hata oluştu", "Tamam");
                        }
                    }
                    else if(Device.RuntimePlatform == "iOS")
                    {
                        // iOS returns the body with quotes escaped as \", so the pre tag is
                        // matched in that form before every backslash is dropped. The link removal
                        // and the order flow below match the Android branch.
                        string jsonStr = val.Replace(@"<pre style=\""word-wrap: break-word; white-space: pre-wrap;\"">", string.Empty);

                        jsonStr = jsonStr.Replace("</pre>", string.Empty);
                        jsonStr = jsonStr.Replace(@"\", string.Empty);

                        ReturnMessageModel messageModel;
                        if (jsonStr.Contains("<a dir"))
                        {
                            var beforeLink = jsonStr.Substring(0, jsonStr.IndexOf("<a"));
                            int afterLinkIndex = jsonStr.IndexOf("a>,") + 2;
                            var afterLink = jsonStr.Substring(afterLinkIndex, jsonStr.Length - afterLinkIndex);
                            jsonStr = beforeLink + "\"\"" + afterLink;
                            messageModel = JsonConvert.DeserializeObject<ReturnMessageModel>(jsonStr);
                        }
                        else
                        {
                            messageModel = JsonConvert.DeserializeObject<ReturnMessageModel>(jsonStr);
                        }
                        if (messageModel == null)
                        {
                            await Navigation.PopAsync();
                            await DisplayAlert("Hata", "Ödeme sırasında hata oluştu", "Tamam");
                            return;
                        }
                        if (messageModel.IsSuccess)
                        {
                            IsBusy = true;

                            OrderCompalateRequestModel requestModel = new OrderCompalateRequestModel();
                            requestModel.SelectedPackage = package;
                            Uri httpUri = new Uri(string.Format(Constants.BASEURI + "User/OrderComplate", string.Empty));
                            var httpContent = new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");
                            HttpResponseMessage message = await _client.PostAsync(httpUri, httpContent);
                            if (message.IsSuccessStatusCode)
                            {
                                LoginResponseModel model = JsonConvert.DeserializeObject<LoginResponseModel>(await message.Content.ReadAsStringAsync());
                                model.Ip = Constants.UserInfo.Ip;
                                model.Token = Settings.Token;
                                Settings.UserInfo = JsonConvert.SerializeObject(model);
                                Settings.IsLogin = "true";
                                Constants.UserInfo = model;
                            }
                            else
                            {
                                // The order was not completed, so the payment is not shown as successful.
                                IsBusy = false;
                                await Navigation.PopAsync();
                                await DisplayAlert("Hata", "Ödeme sırasında hata oluştu", "Tamam");
                                return;
                            }

                            IsBusy = false;

                            await Navigation.PopToRootAsync();
                            await DisplayAlert("Başarılı", "Ödeme başarılı", "Tamam");
                        }
                        else
                        {
                            await Navigation.PopAsync();
                            await DisplayAlert("Hata", "Ödeme sırasında hata oluştu", "Tamam");
                        }
                    }
                }
			}
			catch (Exception ex)
			{
				// A result page that is no clean JSON, or a failed order request, ends as an
				// unsuccessful payment.
				Crashes.TrackError(ex);
				// Reached by any error thrown in the handler, such as unparsable JSON or a failed
				// order-complete request.
				IsBusy = false;
				await Navigation.PopAsync();
				await DisplayAlert("Hata", "Ödeme sırasında hata oluştu", "Tamam");
			}
		}

		/// <summary>
		/// Starts the bank flow by posting the provider's form data and showing its HTML response
		/// in the browser.
		/// </summary>
		private async void CallPaySite()
		{
			try
			{
				// Uses a separate, short-lived client without the user's bearer token, limited to
				// 20 seconds; a timeout throws and lands in the catch block.
				using (var client = new System.Net.Http.HttpClient() { Timeout = TimeSpan.FromSeconds(20) })
				{
					using (HttpContent content = new StringContent(_paymentResponse.PaymentData.RequestData, Encoding.UTF8, "application/x-www-form-urlencoded"))
					{
						using (HttpResponseMessage response = await client.PostAsync(new Uri(_paymentResponse.PaymentData.RequestUrl), content))
						{
							if (response.IsSuccessStatusCode)
							{
                                var val = await response.Content.ReadAsStringAsync();
								// Loading this HTML raises the navigation events that drive the
								// rest of the flow.
								PayBrowser.Source = new HtmlWebViewSource { Html = val };
							}
							else
							{
								// On a failed status the page stays open and shows only this
								// alert.
								await DisplayAlert("Başarısız", "Hata oluştu", "Tamam");
							}
						}
					}
				}
			}
			catch
			{
				// Any error, including a timeout or an invalid RequestUrl, shows the same alert
				// and leaves the page open.
				await DisplayAlert("Başarısız", "Hata oluştu", "Tamam");
			}
		}
	}
}
