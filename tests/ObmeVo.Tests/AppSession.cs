using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using ObmeVo.Device;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The server stand-in on 127.0.0.1, once for all the app's tests.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        readonly WebApplication _server;

        public ServerFixture()
        {
            _server = ObmeVo.Api.Program.Create(new[] { "--urls", "http://127.0.0.1:0" });
            _server.StartAsync().GetAwaiter().GetResult();
            Api = _server.Urls.First() + "/api/";
        }

        public string Api { get; }

        public void Dispose()
        {
            _server.StopAsync().GetAwaiter().GetResult();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// The app as the host starts it, in a data folder of its own; each Do runs one of the
    /// screen's commands and answers what it printed.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        readonly StringWriter _output = new StringWriter();
        Phone _phone;

        public AppSession(ServerFixture server, string data = null, string photo = null)
        {
            Server = server;
            Data = data ?? Directory.CreateTempSubdirectory("obmevo-").FullName;
            Photo = photo;
            Plugin.InAppBilling.CrossInAppBilling.Store.Prices.Clear();
            Plugin.InAppBilling.CrossInAppBilling.Store.PayPurchases = false;
            Restart();
        }

        public ServerFixture Server { get; }
        public string Data { get; }
        public string Photo { get; set; }
        public string Started { get; private set; }
        public string Album => Path.Combine(Data, "album");

        /// <summary>
        /// A new start of the app with the same data folder, as a new process would begin.
        /// </summary>
        public string Restart()
        {
            _phone?.Dispose();
            ObmeVo.Mobile.Pages.Constants.UserInfo = null;
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.ToList().ForEach(_ => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            var args = new[] { "--api", Server.Api, "--data", Data }.Concat(Photo == null ? new string[0] : new[] { "--photo", Photo }).ToArray();
            _phone = ObmeVo.Host.Program.Start(args, _output);
            Started = Take();
            return Started + Do("show");
        }

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                _phone.Run(command);
            return Take();
        }

        string Take()
        {
            var text = _output.ToString();
            _output.GetStringBuilder().Clear();
            return text;
        }

        /// <summary>
        /// Taps through the tutorial, registers a new user and logs in; answers the main page.
        /// </summary>
        public string RegisterAndLogIn(string email, string password = "pw1")
        {
            Do("tap TEAMWORKS", "tap STRAGEY", "tap TEAMWORKS", "tap STRAGEY", "tap START UP", "tap or sign up",
               "type TbFirstName Ada", "type TbLastName Lovelace", $"type TbEmail {email}", $"type TbPassword {password}",
               "tap CBContact", "tap Sign up");
            return LogIn(email, password);
        }

        public string LogIn(string email, string password)
        {
            return Do($"type TbEmail {email}", $"type TbPassword {password}", "tap Log in", "show");
        }

        /// <summary>
        /// Buys a package through the profile's link, with the store stand-in set to pay by this
        /// test's own call; answers what the purchase printed.
        /// </summary>
        public string BuyPackage(string name)
        {
            Plugin.InAppBilling.CrossInAppBilling.Store.PayPurchases = true;
            try
            {
                return Do("tap TbFullName", "tap TbPackageName", $"tap {name}");
            }
            finally
            {
                Plugin.InAppBilling.CrossInAppBilling.Store.PayPurchases = false;
            }
        }

        /// <summary>
        /// Points the app at an address on this machine where nothing answers, as a phone that
        /// went offline.
        /// </summary>
        public void GoOffline()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ObmeVo.Mobile.Pages.Constants.BASEURI = $"http://127.0.0.1:{port}/api/";
        }

        /// <summary>
        /// A client that calls the server with this session's saved token, as another device of the
        /// same user would.
        /// </summary>
        public System.Net.Http.HttpClient Client()
        {
            var client = new System.Net.Http.HttpClient();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Setting("Token"));
            return client;
        }

        public string Setting(string key)
        {
            var settings = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(Path.Combine(Data, "settings.json")));
            return settings.TryGetValue(key, out var value) ? value : null;
        }

        public void Dispose()
        {
            _phone?.Dispose();
        }

        public static string NewEmail() => $"u{Guid.NewGuid():N}@example.com";

        /// <summary>
        /// A new user registered and logged in on a fresh start.
        /// </summary>
        public static AppSession LoggedIn(ServerFixture server, string photo = null)
        {
            var app = new AppSession(server, photo: photo);
            app.RegisterAndLogIn(NewEmail());
            return app;
        }
    }
}
