// Stand-in for the ObmeVo server the app calls (not part of this project, and not to be had):
// a minimal API with exactly the app's calls under /api/, its state in memory in the shared
// entities. The real server's image service cuts an uploaded picture's background out; this one
// keeps the picture as it is and serves it back. Forgot password writes the mail it would send to
// the console. Start: dotnet run --project stubs/ObmeVo.Api -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ObmeVo.Shared.Entities;
using ObmeVo.Shared.Models.RequestModels;
using ObmeVo.Shared.Models.ResponseModels;

namespace ObmeVo.Api
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            var store = new Store(Path.Combine(AppContext.BaseDirectory, "packages.json"));
            var api = app.MapGroup("/api");

            api.MapPost("/Auth/Register", (RegisterRequestModel req) => store.Locked(() =>
            {
                if (new[] { req.Email, req.FirstName, req.LastName, req.Password }.Any(string.IsNullOrWhiteSpace))
                    return Refuse("Every field is required.");
                if (!req.CheckContract)
                    return Refuse("The privacy policy must be accepted.");
                if (store.Users.Any(u => u.Email.Equals(req.Email.Trim(), StringComparison.OrdinalIgnoreCase)))
                    return Refuse("This email is already registered.");
                store.Users.Add(new User
                {
                    Id = store.Users.Count + 1,
                    Email = req.Email.Trim(),
                    Password = req.Password,
                    FirstName = req.FirstName,
                    LastName = req.LastName,
                    LanguageCode = req.LanguageCode
                });
                return Results.Ok("Registered.");
            }));

            api.MapPost("/Auth/Login", (LoginRequestModel req, HttpContext ctx) => store.Locked(() =>
            {
                var user = store.Users.FirstOrDefault(u => u.Email.Equals(req.Email?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Password != req.Password)
                    return Results.Unauthorized();
                var token = Guid.NewGuid().ToString("N");
                store.Tokens[token] = user;
                return Results.Ok(store.Reply(user, token, ctx));
            }));

            api.MapPost("/Auth/ForgotPassword", (ForgotPasswordRequestModel req) => store.Locked(() =>
            {
                var user = store.Users.FirstOrDefault(u => u.Email.Equals(req.Email?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (user == null)
                    return Refuse("No account has this email.");
                Console.WriteLine($"Mail to {user.Email}: Dear {user.FirstName}, follow this link to reset your ObmeVo password: /reset/{Guid.NewGuid():N}");
                return Results.Ok("Mail sent.");
            }));

            api.MapPost("/Auth/ChangePassword", (ChangePasswordRequestModel req, HttpContext ctx) => store.Authorized(ctx, user =>
            {
                if (req.Password != user.Password)
                    return Refuse("The current password is wrong.");
                if (string.IsNullOrEmpty(req.NewPassword) || req.NewPassword != req.AgainNewPassword)
                    return Refuse("The new passwords differ.");
                user.Password = req.NewPassword;
                return Results.Ok("Password changed.");
            }));

            api.MapGet("/Auth/AddLoginLog", (HttpContext ctx) => store.Authorized(ctx, user =>
            {
                store.LoginLogs.Add(new LoginLog { Id = store.LoginLogs.Count + 1, UserId = user.Id, User = user, LoginDate = DateTime.Now });
                return Results.Ok(store.Reply(user, store.TokenOf(ctx), ctx));
            }));

            api.MapGet("/Package/GetPackages", () => store.Packages);

            api.MapPost("/User/OrderComplate", (OrderCompalateRequestModel req, HttpContext ctx) => store.Authorized(ctx, user =>
            {
                var package = store.Packages.FirstOrDefault(p => p.Id == req.SelectedPackage?.Id);
                if (package == null)
                    return Refuse("Unknown package.");
                user.Credit += package.CreditValue;
                user.PackageId = package.Id;
                user.Package = package;
                return Results.Ok(store.Reply(user, store.TokenOf(ctx), ctx));
            }));

            api.MapPost("/User/AddMedia", async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                var file = form.Files.GetFile("image_file");
                var picture = new MemoryStream();
                if (file != null)
                    await file.CopyToAsync(picture);
                return store.Authorized(ctx, user =>
                {
                    if (file == null || picture.Length == 0)
                        return Refuse("No picture was sent.");
                    if (user.Credit <= 0)
                        return Refuse("You have no credit left.");
                    user.Credit--;
                    var media = new Media { Id = store.NextMediaId++, UsedCredit = 1 };
                    media.MediaUrl = $"{ctx.Request.Scheme}://{ctx.Request.Host}/api/Media/{media.Id}";
                    store.Pictures[media.Id] = picture.ToArray();
                    store.UserMedias.Add(new UserMedia { Id = media.Id, UserId = user.Id, User = user, MediaId = media.Id, Media = media });
                    return Results.Ok(media);
                });
            });

            api.MapGet("/Media/{id:int}", (int id) => store.Locked(() =>
                store.Pictures.TryGetValue(id, out var picture)
                    ? Results.File(picture, picture.Length > 3 && picture[0] == 0x89 && picture[1] == (byte)'P' ? "image/png" : "image/jpeg")
                    : Results.NotFound()));

            api.MapGet("/User/DeleteMe/{choice:int}", (int choice, HttpContext ctx) => store.Authorized(ctx, user =>
            {
                // 1: the user likes the result and keeps it; 0: the newest picture goes.
                var newest = store.UserMedias.Where(m => m.UserId == user.Id).OrderByDescending(m => m.MediaId).FirstOrDefault();
                if (choice == 0 && newest != null)
                {
                    store.UserMedias.Remove(newest);
                    store.Pictures.Remove(newest.MediaId);
                }
                return Results.Ok(store.Reply(user, store.TokenOf(ctx), ctx));
            }));

            api.MapGet("/User/GetMedias", (HttpContext ctx) => store.Authorized(ctx, user =>
                Results.Ok(new UserMediaResponseModel
                {
                    Medias = store.UserMedias.Where(m => m.UserId == user.Id).Select(m => m.Media).ToList()
                })));

            api.MapGet("/User/RemoveMediaById/{id:int}", (int id, HttpContext ctx) => store.Authorized(ctx, user =>
            {
                var userMedia = store.UserMedias.FirstOrDefault(m => m.UserId == user.Id && m.MediaId == id);
                if (userMedia == null)
                    return Results.NotFound();
                store.UserMedias.Remove(userMedia);
                store.Pictures.Remove(id);
                return Results.Ok("Removed.");
            }));

            api.MapPost("/User/ChangeProfileInfo", (ChangeProfileRequestModel req, HttpContext ctx) => store.Authorized(ctx, user =>
            {
                user.Title = req.Title;
                user.ProfileImgUrl = req.ProfileImgUrl;
                user.Phone = req.Phone;
                user.Address = req.Address;
                user.Age = req.Age;
                user.City = req.City;
                user.Country = req.Country;
                user.IdentityNumber = req.IdentityNumber;
                user.ModifiedDate = DateTime.Now;
                return Results.Ok(store.Reply(user, store.TokenOf(ctx), ctx));
            }));

            return app;
        }

        /// <summary>
        /// A refused request: 400 with a short text, which some pages show as it is.
        /// </summary>
        static IResult Refuse(string message) => Results.Text(message, "text/plain", statusCode: 400);
    }

    /// <summary>
    /// The server's state, in memory; every request works on it under one lock.
    /// </summary>
    class Store
    {
        public readonly List<User> Users = new List<User>();
        public readonly List<LoginLog> LoginLogs = new List<LoginLog>();
        public readonly List<UserMedia> UserMedias = new List<UserMedia>();
        public readonly List<Package> Packages;
        public readonly Dictionary<string, User> Tokens = new Dictionary<string, User>();
        public readonly Dictionary<int, byte[]> Pictures = new Dictionary<int, byte[]>();
        public int NextMediaId = 1;

        public Store(string packagesFile)
        {
            Packages = JsonConvert.DeserializeObject<List<Package>>(File.ReadAllText(packagesFile));
        }

        public IResult Locked(Func<IResult> action)
        {
            lock (this)
                return action();
        }

        public string TokenOf(HttpContext ctx)
        {
            var header = ctx.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.Ordinal) ? header.Substring(7).Trim() : null;
        }

        /// <summary>
        /// Runs the call for the user whose token came with it; 401 without a known token.
        /// </summary>
        public IResult Authorized(HttpContext ctx, Func<User, IResult> action)
        {
            return Locked(() =>
            {
                var token = TokenOf(ctx);
                return token != null && Tokens.TryGetValue(token, out var user) ? action(user) : Results.Unauthorized();
            });
        }

        public LoginResponseModel Reply(User user, string token, HttpContext ctx)
        {
            return new LoginResponseModel
            {
                Token = token,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Title = user.Title,
                ProfileImgUrl = user.ProfileImgUrl,
                Phone = user.Phone,
                Ip = ctx.Connection.RemoteIpAddress?.ToString(),
                Age = user.Age,
                Credit = user.Credit,
                Package = user.Package
            };
        }
    }
}
