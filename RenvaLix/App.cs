/*
 * Sets up the application at launch. It registers the native server-validation callback,
 * initialises the flow list control, and shows a login form inside a navigation page that other
 * code can reach through a static property. It then opens a SQLite connection and creates the
 * inbox and news tables when they are absent. Any notifications saved in the NotificationReminder
 * setting become unread InboxItem rows, and the setting is then cleared. The lifecycle overrides
 * keep a static foreground flag current, and OnStart hands control to the login form's Start.
 */
using System;
using System.Linq;
using System.Net;
using RenvaLix.Entities;
using RenvaLix.Forms;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using DLToolkit.Forms.Controls;
using Newtonsoft.Json.Linq;
using SQLite;
using Xamarin.Forms;
using static RenvaLix.Helpers.Settings;

namespace RenvaLix
{
    public class App : Application
    {
        /// <summary>
        /// OnStart and OnResume set this to true and OnSleep sets it to false, so it stays false
        /// until the first start.
        /// </summary>
        public static bool IsAppInForeground { get; set; } = false;

        /// <summary>
        /// Read from UserCookies once, when the App type is first used, and not refreshed
        /// afterwards.
        /// </summary>
        public static CookieContainer GlobalCookieContainer { get; set; } = UserCookies.CookieContainer;

        public static NavigationPage CurrentNavigationPage { get; set; }
        /// <summary>
        /// Kept in a field so that OnStart calls Start on the same form that became the root page.
        /// </summary>
        FormLogin formLogin;

        public App()
        {
            DependencyService.Get<INativeConnectionHelper>().SetServerValidationCallback();
            FlowListView.Init();

            formLogin = new FormLogin(false);
            CurrentNavigationPage = new NavigationPage(formLogin)
            {
                BarTextColor = Color.White
            };
            MainPage = CurrentNavigationPage;

            // The using block disposes the connection once the tables are checked and the stored
            // notifications are written.
            using (SQLiteConnection connection = DependencyService.Get<ISQLite>().GetConnection())
            {
                // GetTableInfo returns no columns for a missing table, so CreateTable runs only
                // when the table does not yet exist.
                if (!connection.GetTableInfo("InboxItem").Any())
                    connection.CreateTable<InboxItem>();

                if (!connection.GetTableInfo("DetailNewsItem").Any())
                    connection.CreateTable<DetailNewsItem>();

                // The setting holds a JSON array, and elements that are not objects are skipped on
                // both platforms. On any platform other than Android or iOS the setting is left as
                // it is.
                if (!string.IsNullOrEmpty(NotificationReminder))
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        foreach (JToken joObject in JArray.Parse(NotificationReminder))
                        {
                            if (joObject is JObject)
                            {
                                // A missing key gives null, which is stored as an empty string.
                                string message = ((JObject)joObject)["message"]?.ToString() != null ? ((JObject)joObject)["message"].ToString() : "";
                                string title = ((JObject)joObject)["title"]?.ToString() != null ? ((JObject)joObject)["title"].ToString() : "";
                                string notifType = ((JObject)joObject)["notificationTypeID"]?.ToString() != null ? ((JObject)joObject)["notificationTypeID"].ToString() : "";

                                DateTime now = DateTime.Now;

                                InboxItem inbox = new InboxItem();
                                inbox.Title = title;
                                inbox.Description = message;

                                // Any type other than "1", "2" or "3", including an empty one,
                                // leaves CoverImage unset.
                                if (notifType == "1")
                                {
                                    inbox.CoverImage = "green.png";
                                }
                                else if (notifType == "2")
                                {
                                    inbox.CoverImage = "orange.png";
                                }
                                else if (notifType == "3")
                                {
                                    inbox.CoverImage = "blue.png";
                                }

                                // The en-US culture keeps the month name in English whatever the
                                // device culture is. The result is a two-digit day, a three-letter
                                // month and a four-digit year.
                                inbox.Created = now.ToString("dd MMM yyyy", new System.Globalization.CultureInfo("en-US"));
                                inbox.CreatedDateTime = now;
                                inbox.IsRead = false;
                                inbox.IsBookmarked = false;

                                connection.Insert(inbox);
                            }
                        }

                        // The setting is cleared only after every element has been inserted. If
                        // parsing or an insert throws first, the setting keeps its value and is
                        // processed again on the next launch.
                        NotificationReminder = string.Empty;
                    }
                    else if (Device.RuntimePlatform == Device.iOS)
                    {
                        foreach (JToken joObject in JArray.Parse(NotificationReminder))
                        {
                            if (joObject is JObject)
                            {
                                // get alert; a plain string alert is its body
                                JToken alertToken = ((JObject)((JObject)joObject).GetValue("aps")).GetValue("alert");
                                // Wrapping a string alert means the title lookup and the
                                // attachment lookup both come out empty, so the row gets an empty
                                // title and no cover image.
                                JObject alert = alertToken as JObject ?? new JObject { ["body"] = alertToken };
                                // On iOS the type ID is read from an attachment object inside the
                                // alert, not from the top level as on Android.
                                JObject attachment = alert.GetValue("attachment") as JObject;

                                string message = alert["body"]?.ToString() != null ? alert["body"].ToString() : "";
                                string title = alert["title"]?.ToString() != null ? alert["title"].ToString() : "";
                                string notifType = attachment?["notificationTypeID"]?.ToString() != null ? attachment["notificationTypeID"].ToString() : "";

                                DateTime now = DateTime.Now;

                                InboxItem inbox = new InboxItem();
                                inbox.Title = title;
                                inbox.Description = message;

                                if (notifType == "1")
                                {
                                    inbox.CoverImage = "green.png";
                                }
                                else if (notifType == "2")
                                {
                                    inbox.CoverImage = "orange.png";
                                }
                                else if (notifType == "3")
                                {
                                    inbox.CoverImage = "blue.png";
                                }

                                inbox.Created = now.ToString("dd MMM yyyy", new System.Globalization.CultureInfo("en-US"));
                                inbox.CreatedDateTime = now;
                                inbox.IsRead = false;
                                inbox.IsBookmarked = false;

                                connection.Insert(inbox);
                            }
                        }

                        NotificationReminder = string.Empty;
                    }
                }
            }
        }

        protected override void OnStart()
        {
            // OnStart runs after the constructor, so formLogin is already assigned here.
            IsAppInForeground = true;

            formLogin.Start();
        }

        protected override void OnSleep()
        {
            IsAppInForeground = false;
        }

        protected override void OnResume()
        {
            IsAppInForeground = true;
        }
    }
}
