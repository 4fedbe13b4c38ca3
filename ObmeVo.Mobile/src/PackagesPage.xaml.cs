/*
 * Shows the user's current package credit status and a list of personal packages, and lets the
 * user buy one through the platform's in-app billing. When the page appears, packages are fetched
 * from the backend, ordered by credit value, given store-localized prices, and bound to the list.
 * A tap on a package starts a store purchase, reports the order to the backend, refreshes the user
 * info held in Constants.UserInfo and Settings, and resets the app's main page. The status label
 * is rebuilt from Constants.UserInfo in the constructor and again after each purchase attempt.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ObmeVo.Shared.Utilities;
using Xamarin.Forms;
using PelleVik.Core;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using ObmeVo.Shared.Entities;
using System.Linq;
using ObmeVo.Shared.Models.RequestModels;
using ObmeVo.Shared.Models.ResponseModels;
using ObmeVo.Shared.Enums;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace ObmeVo.Mobile.Pages
{
    public partial class PackagesPage : ContentPage
    {
        /// <summary>
        /// Holds every package from the last fetch, not only the personal ones shown; MakePurchase
        /// writes store prices into these same objects.
        /// </summary>
        List<Package> Packages = new List<Package>();
        /// <summary>
        /// Shared client used for the package fetch and the order post; headers set on it during a
        /// purchase also apply to later requests made through it.
        /// </summary>
        HttpClient _client;
        public PackagesPage()
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings resolve against this class.
            this.BindingContext = this;
            _client = new HttpClient();
            if (Constants.UserInfo.Package == null)
            {
                // Takes the first two letters of the device culture name, so "tr-TR" becomes "tr"
                // and selects the Turkish text.
                if (Plugin.Multilingual.CrossMultilingual.Current.DeviceCultureInfo.Name.Substring(0, 2) == "tr")
                    TbPackageStatus.Text = "Paket bulunamadı.";
                else
                    TbPackageStatus.Text = "Package not found.";
            }
            else
            {
                // Shows the package's CreditValue, then a slash, then the user's Credit; for
                // example 100 and 40 give "100/40".
                TbPackageStatus.Text = Constants.UserInfo.Package.CreditValue.ToString() + "/" + Constants.UserInfo.Credit.ToString();
            }
        }
        async Task InitData()
        {
            // The format string has no placeholders, so the result is just BASEURI followed by
            // "Package/GetPackages".
            Uri uri = new Uri(string.Format(Constants.BASEURI + "Package/GetPackages", string.Empty));
            HttpResponseMessage response = await _client.GetAsync(uri);
            // A 401 sends the user back to login; that status is not a success code, so the block
            // below is skipped.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                Packages = JsonConvert.DeserializeObject<List<Package>>(content);
                // Sorts packages by CreditValue in ascending order before prices are attached and
                // the list is bound.
                Packages = Packages.OrderBy(s => s.CreditValue).ToList();
                Packages.First().Name = Packages.First().Name ?? "";
                // Awaited before ItemsSource is set, so the list is bound after any store prices
                // have been copied into PriceText.
                await MakePurchase();
                // Only Personal packages are displayed.
                LvPerPackages.ItemsSource = Packages.Where(s => s.PackageType == PackageType.Personal).ToList();
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // IsBusy is on for the whole fetch, and turned off only after InitData completes.
            this.IsBusy = true;
            await InitData();
            this.IsBusy = false;
        }
        /// <summary>
        /// Fills PriceText on the fetched packages from store product info; it does not buy
        /// anything, and returns false when billing is unsupported, the connection fails or no
        /// product info comes back.
        /// </summary>
        public async Task<bool> MakePurchase()
        {
            if (!CrossInAppBilling.IsSupported)
                return false;
            // Store product ids are matched against each package Id converted to a string, so
            // store products must be named after backend package ids.
            string[] productIds = { "1", "2", "3", "4", "5" };
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);

                if (!connected)
                {
                    return false;
                }

                var productsItems = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                if (productsItems == null)
                {
                    return false;
                }
                foreach (var item in productsItems)
                {
                    Packages.Where(s => s.Id.ToString() == item.ProductId).FirstOrDefault().PriceText = item.LocalizedPrice;
                }
            }
            finally
            {
                // The finally block disconnects after a successful connection and after either
                // early return.
                await billing.DisconnectAsync();
            }
            return true;
        }
        async void BuBack_Tapped(object sender, EventArgs e)
        {
            await this.Navigation.PopAsync();
        }

        async void BuComPackageSelect_Tapped(object sender, EventArgs e)
        {
            Grid grid = (Grid)sender;
            TapGestureRecognizer recognizer = (TapGestureRecognizer)grid.GestureRecognizers.First();
        }

        /// <summary>
        /// Runs one store purchase for the tapped package, then reports it to the backend and
        /// refreshes the user's state.
        /// </summary>
        async void BuPerPackageSelect_Tapped(object sender, EventArgs e)
        {
            await Task.Delay(100);
            Grid grid = (Grid)sender;
            TapGestureRecognizer recognizer = (TapGestureRecognizer)grid.GestureRecognizers.First();
            this.IsBusy = true;
            Random rnd = new Random();
            // Builds the purchase payload from a random number with Next(11111, 99999), whose
            // upper bound is exclusive; a draw of 42317 gives "Cmos_42317".
            string devString = "Cmos_" + rnd.Next(11111, 99999).ToString();
            // The package to buy comes from the tap recognizer's CommandParameter.
            Package package = recognizer.CommandParameter as Package;
            // The store product id is the package Id as a string, the same mapping MakePurchase
            // uses.
            var transaction = await PurchaseItem(package.Id.ToString(), devString);
            if (transaction)
            {
                try
                {

                    OrderCompalateRequestModel requestModel = new OrderCompalateRequestModel();
                    requestModel.SelectedPackage = package;
                    Uri uri = new Uri(string.Format(Constants.BASEURI + "User/OrderComplate", string.Empty));
                    var content = new StringContent(JsonConvert.SerializeObject(requestModel), System.Text.Encoding.UTF8, "application/json");
                    _client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    // The bearer token from Constants.UserInfo is set on the shared client, so the
                    // AddLoginLog GET that follows is sent with it as well.
                    _client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);
                    HttpResponseMessage response = await _client.PostAsync(uri, content);
                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();
                        LoginResponseModel loginResponseModel = JsonConvert.DeserializeObject<LoginResponseModel>(json);
                        // Ip is copied over from the current user info and Token from Settings
                        // before the response is stored.
                        loginResponseModel.Ip = Constants.UserInfo.Ip;
                        loginResponseModel.Token = Settings.Token;
                        // Stores the updated user info as JSON and marks the user as logged in.
                        Settings.UserInfo = JsonConvert.SerializeObject(loginResponseModel);
                        Settings.IsLogin = "true";
                        Constants.UserInfo = loginResponseModel;
                        if (Constants.UserInfo.Package == null)
                        {
                            if (Plugin.Multilingual.CrossMultilingual.Current.DeviceCultureInfo.Name.Substring(0, 2) == "tr")
                                TbPackageStatus.Text = "Paket bulunamadı.";
                            else
                                TbPackageStatus.Text = "Package not found.";
                        }
                        else
                        {
                            TbPackageStatus.Text = Constants.UserInfo.Package.CreditValue.ToString() + "/" + Constants.UserInfo.Credit.ToString();
                        }
                        // Replaces the main page, which takes this page out of view.
                        Application.Current.MainPage = new NavigationPage(new MainPage());
                        
                        await (await _client.GetAsync(Constants.BASEURI + "Auth/AddLoginLog")).Content.ReadAsStringAsync();
                        TbPackageStatus.Text = Constants.UserInfo.Package.CreditValue.ToString() + "/" + Constants.UserInfo.Credit.ToString();
                    }
                }
                catch { }
            }
            else
            {
                await DisplayAlert(Mobile.Resources.AppResources.ErrorTitle, Mobile.Resources.AppResources.PayFail, Mobile.Resources.AppResources.OkText);
            }
            
            // Runs whatever the purchase outcome. A new client fetches AddLoginLog, and its
            // response replaces Constants.UserInfo.
            using (var client = new HttpClient())
            {
                
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);
                Constants.UserInfo = JsonConvert.DeserializeObject<LoginResponseModel>(await (await client.GetAsync(Constants.BASEURI + "Auth/AddLoginLog")).Content.ReadAsStringAsync());
                // The token is restored from Settings after deserializing, so Constants.UserInfo
                // always carries the stored token.
                Constants.UserInfo.Token = Settings.Token;
                if (Constants.UserInfo.Package == null)
                {
                    if (Plugin.Multilingual.CrossMultilingual.Current.DeviceCultureInfo.Name.Substring(0, 2) == "tr")
                        TbPackageStatus.Text = "Paket bulunamadı.";
                    else
                        TbPackageStatus.Text = "Package not found.";
                }
                else
                {
                    TbPackageStatus.Text = Constants.UserInfo.Package.CreditValue.ToString() + "/" + Constants.UserInfo.Credit.ToString();
                }
                    // The main page is reset here whether the purchase succeeded or failed.
                    Application.Current.MainPage = new NavigationPage(new MainPage());
            }

            this.IsBusy = false;
        }
        /// <summary>
        /// Connects to billing, buys the product with the given payload, and returns true only for
        /// a purchase in the Purchased state; any exception, failed connection or other state
        /// returns false.
        /// </summary>
        public async Task<bool> PurchaseItem(string productId, string payload)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);

                if (!connected)
                {
                    return false;
                }
                var purchase = await billing.PurchaseAsync(productId, Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase, payload, null);
                if (purchase != null)
                {
                    if (purchase.State == Plugin.InAppBilling.Abstractions.PurchaseState.Purchased)
                    {
                        // On iOS a Purchased state counts as success on its own.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            return true;
                        }
                        else
                        {
                            // On other platforms the purchase is consumed, which allows the same
                            // product to be bought again; success depends on the consume call
                            // returning a result.
                            var result = await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                            if (result != null)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Plugin.InAppBilling.Abstractions.InAppBillingPurchaseException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Disconnects on every exit path, including the returns and caught exceptions
                // above.
                await billing.DisconnectAsync();
            }
        }
    }
}
