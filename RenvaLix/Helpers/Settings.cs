using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RenvaLix.Helpers
{
    /// <summary>
    /// The app's stored values, each under its own name in the platform's settings; every string
    /// defaults to empty and Login to false.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Read on every access rather than cached, so each property goes straight to the current
        /// platform store.
        /// </summary>
        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        /// <summary>
        /// Keys come from nameof. Renaming a property therefore changes its storage key, and values
        /// saved under the old name are no longer read.
        /// </summary>
        public static string Username
        {
            get { return AppSettings.GetValueOrDefault(nameof(Username), string.Empty); }
            // A write replaces any earlier value stored under the same key.
            set { AppSettings.AddOrUpdateValue(nameof(Username), value); }
        }

        public static string NRP
        {
            get { return AppSettings.GetValueOrDefault(nameof(NRP), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NRP), value); }
        }

        public static string Email
        {
            get { return AppSettings.GetValueOrDefault(nameof(Email), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Email), value); }
        }

        public static string CustomEmail
        {
            get { return AppSettings.GetValueOrDefault(nameof(CustomEmail), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(CustomEmail), value); }
        }

        public static string Fullname
        {
            get { return AppSettings.GetValueOrDefault(nameof(Fullname), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Fullname), value); }
        }

        public static string AccessTokenUser
        {
            // Appended as it is to portal URLs by the forms and by the Android web view client.
            // Empty when it has never been set.
            get { return AppSettings.GetValueOrDefault(nameof(AccessTokenUser), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(AccessTokenUser), value); }
        }

        public static string DeviceToken
        {
            get { return AppSettings.GetValueOrDefault(nameof(DeviceToken), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(DeviceToken), value); }
        }

        public static string FedAuth
        {
            get { return AppSettings.GetValueOrDefault(nameof(FedAuth), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(FedAuth), value); }
        }

        public static string FedAuth1
        {
            get { return AppSettings.GetValueOrDefault(nameof(FedAuth1), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(FedAuth1), value); }
        }

        public static string MSISAuthenticated
        {
            get { return AppSettings.GetValueOrDefault(nameof(MSISAuthenticated), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(MSISAuthenticated), value); }
        }

        public static string MSISSignOut
        {
            get { return AppSettings.GetValueOrDefault(nameof(MSISSignOut), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(MSISSignOut), value); }
        }

        public static string MSISLoopDetection
        {
            get { return AppSettings.GetValueOrDefault(nameof(MSISLoopDetection), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(MSISLoopDetection), value); }
        }

        /// <summary>
        /// Kept as a plain string. Any parsing and format are up to the callers.
        /// </summary>
        public static string ServerDateTime
        {
            get { return AppSettings.GetValueOrDefault(nameof(ServerDateTime), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(ServerDateTime), value); }
        }

        public static string TOTPSecretCode
        {
            get { return AppSettings.GetValueOrDefault(nameof(TOTPSecretCode), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(TOTPSecretCode), value); }
        }

        /// <summary>
        /// Kept as a plain string, like ServerDateTime. Callers decide the format.
        /// </summary>
        public static string LastLoginDateTime
        {
            get { return AppSettings.GetValueOrDefault(nameof(LastLoginDateTime), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(LastLoginDateTime), value); }
        }

        public static string UrlImageProfile
        {
            get { return AppSettings.GetValueOrDefault(nameof(UrlImageProfile), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(UrlImageProfile), value); }
        }

        public static string NotificationReminder
        {
            get { return AppSettings.GetValueOrDefault(nameof(NotificationReminder), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NotificationReminder), value); }
        }

        /// <summary>
        /// Reads false until it is first written.
        /// </summary>
        public static bool Login
        {
            get { return AppSettings.GetValueOrDefault(nameof(Login), false); }
            set { AppSettings.AddOrUpdateValue(nameof(Login), value); }
        }
    }
}
