/*
 * Stores app-wide values as strings through the cross-platform settings plugin, with each property
 * reading and writing its own fixed key. Unset keys return a default chosen per property.
 */
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace ObmeVo.Mobile
{
    public static class Settings
    {
        static ISettings AppSettings { get { return CrossSettings.Current; } }

        public static string GeneralSettings
        {
            get { return AppSettings.GetValueOrDefault("GeneralSettings", string.Empty); }
            set { AppSettings.AddOrUpdateValue("GeneralSettings", value); }
        }

        public static string IsLogin
        {
            // An unset login state reads as the text "false", not a boolean, so callers compare
            // strings.
            get { return AppSettings.GetValueOrDefault("IsLogin", "false"); }
            set { AppSettings.AddOrUpdateValue("IsLogin", value); }
        }
        public static string UserInfo
        {
            // Unset keys here and in the properties below read as the literal text "NULL", not a
            // null reference, so absence is checked by string comparison.
            get { return AppSettings.GetValueOrDefault("UserInfo", "NULL"); }
            set { AppSettings.AddOrUpdateValue("UserInfo", value); }
        }

        public static string Token
        {
            get { return AppSettings.GetValueOrDefault("Token", "NULL"); }
            set { AppSettings.AddOrUpdateValue("Token", value); }
        }
        public static string PhotoAvatar
        {
            get { return AppSettings.GetValueOrDefault("PhotoAvatar", "NULL"); }
            set { AppSettings.AddOrUpdateValue("PhotoAvatar", value); }
        }
        public static string IsFirst
        {
            get { return AppSettings.GetValueOrDefault("IsFirst", "NULL"); }
            set { AppSettings.AddOrUpdateValue("IsFirst", value); }
        }
    }
}
