/*
 * Handles push registration and the local notification inbox. Four fire-and-forget methods post
 * the stored device token to the APNS or GCM register and unregister endpoints, sharing
 * App.GlobalCookieContainer. They show the server's error message as a toast when a reply parses
 * with IsSuccessful false. The other methods read or change InboxItem rows in SQLite: list,
 * search, bookmarked list, unread count, mark read, bookmark toggle and deletes. Each opens its
 * own connection and closes it before returning. The list methods shorten titles to 60 and
 * descriptions to 40 characters and sort newest CreatedDateTime first.
 */
using RenvaLix.Constants;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using SQLite;
using Xamarin.Forms;

namespace RenvaLix.Bussines
{
    public class NotifikasiHelper
    {
        /// <summary>
        /// async void: callers cannot await it; a failed post, like an unparsable reply, is caught
        /// and shows no toast.
        /// </summary>
        public async static void RegisterAPNSDevice()
        {
            // Redirects are not followed, and the shared cookie container sends whatever cookies
            // other requests collected.
            HttpClientHandler myHttpClientHandler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                CookieContainer = App.GlobalCookieContainer
            };

            using HttpClient myHttpClient = new HttpClient(myHttpClientHandler);
            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", Settings.Username),
                new KeyValuePair<string, string>("deviceToken", Settings.DeviceToken)
            });

            try
            {
                var response = await myHttpClient.PostAsync(WebServiceUrls.WebServiceUrlRegisterAPNS, formContent);
                string result = await response.Content.ReadAsStringAsync();

                Result query = JsonConvert.DeserializeObject<Result>(result);
                // Success is silent. Only a parsed reply reporting failure shows its ErrorMessage.
                if (query != null && !query.IsSuccessful)
                {
                    DependencyService.Get<IToastHelper>().Show(query.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same flow as RegisterAPNSDevice, but the token is sent in a registrationID field to the
        /// GCM register URL.
        /// </summary>
        public async static void RegisterGCMDevice()
        {
            HttpClientHandler myHttpClientHandler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                CookieContainer = App.GlobalCookieContainer
            };

            using HttpClient myHttpClient = new HttpClient(myHttpClientHandler);
            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", Settings.Username),
                new KeyValuePair<string, string>("registrationID", Settings.DeviceToken)
            });

            try
            {
                var response = await myHttpClient.PostAsync(WebServiceUrls.WebServiceUrlRegisterGCM, formContent);
                string result = await response.Content.ReadAsStringAsync();

                Result query = JsonConvert.DeserializeObject<Result>(result);
                if (query != null && !query.IsSuccessful)
                {
                    DependencyService.Get<IToastHelper>().Show(query.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends only the token. On a successful reply it clears Settings.DeviceToken to an empty
        /// string; on a failure or exception the token is kept.
        /// </summary>
        public async static void UnRegisterAPNSDevice()
        {
            HttpClientHandler myHttpClientHandler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                CookieContainer = App.GlobalCookieContainer
            };

            using HttpClient myHttpClient = new HttpClient(myHttpClientHandler);
            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("deviceToken", Settings.DeviceToken)
            });

            try
            {
                var response = await myHttpClient.PostAsync(WebServiceUrls.WebServiceUrlUnRegisterAPNS, formContent);
                string result = await response.Content.ReadAsStringAsync();

                Result query = JsonConvert.DeserializeObject<Result>(result);
                if (query != null)
                {
                    if (!query.IsSuccessful)
                        DependencyService.Get<IToastHelper>().Show(query.ErrorMessage);
                    else
                        Settings.DeviceToken = string.Empty;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Unlike UnRegisterAPNSDevice, a successful reply leaves Settings.DeviceToken unchanged.
        /// </summary>
        public async static void UnRegisterGCMDevice()
        {
            HttpClientHandler myHttpClientHandler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                CookieContainer = App.GlobalCookieContainer
            };

            using HttpClient myHttpClient = new HttpClient(myHttpClientHandler);
            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("registrationID", Settings.DeviceToken)
            });

            try
            {
                var response = await myHttpClient.PostAsync(WebServiceUrls.WebServiceUrlUnRegisterGCM, formContent);
                string result = await response.Content.ReadAsStringAsync();

                Result query = JsonConvert.DeserializeObject<Result>(result);
                if (query != null && !query.IsSuccessful)
                {
                    DependencyService.Get<IToastHelper>().Show(query.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Truncation happens only in memory; a 70-character title becomes 60 characters plus
        /// "...". Returns an empty list for an empty table.
        /// </summary>
        public static List<InboxItem> LoadNotification()
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            List<InboxItem> listInboxItem = new List<InboxItem>();

            foreach (InboxItem item in database.Table<InboxItem>())
            {
                if (item.Title.Length > 60)
                {
                    item.Title = item.Title.Substring(0, Math.Min(60, item.Title.Length)) + "...";
                }

                if (item.Description.Length > 40)
                {
                    item.Description = item.Description.Substring(0, Math.Min(40, item.Description.Length)) + "...";
                }

                listInboxItem.Add(item);
            }
            database.Close();

            return listInboxItem.OrderByDescending(x => x.CreatedDateTime).ToList();
        }

		public static List<InboxItem> SearchNotification(string keyword)
		{
			SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
			List<InboxItem> listInboxItem = new List<InboxItem>();

			// Lowercasing both sides makes the match case-insensitive on title or description. An
			// empty keyword matches every row.
			foreach (InboxItem item in 
					database.Table<InboxItem>().Where(x => x.Title.ToLower().Contains(keyword.ToLower()) || x.Description.ToLower().Contains(keyword.ToLower())))
			{
				if (item.Title.Length > 60)
				{
					item.Title = item.Title.Substring(0, Math.Min(60, item.Title.Length)) + "...";
				}

				if (item.Description.Length > 40)
				{
					item.Description = item.Description.Substring(0, Math.Min(40, item.Description.Length)) + "...";
				}

				listInboxItem.Add(item);
			}
			database.Close();

			return listInboxItem.OrderByDescending(x => x.CreatedDateTime).ToList();
		}

		public static List<InboxItem> LoadBookmarkedNotification()
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            List<InboxItem> listInboxItem = new List<InboxItem>();

            // Only rows whose IsBookmarked is true are returned, with the same shortening and
            // ordering as LoadNotification.
            var query = database.Table<InboxItem>().Where(x => x.IsBookmarked == true);
            foreach (InboxItem item in query)
            {
                if (item.Title.Length > 60)
                {
                    item.Title = item.Title.Substring(0, Math.Min(60, item.Title.Length)) + "...";
                }

                if (item.Description.Length > 40)
                {
                    item.Description = item.Description.Substring(0, Math.Min(40, item.Description.Length)) + "...";
                }

                listInboxItem.Add(item);
            }
            database.Close();

            return listInboxItem.OrderByDescending(x => x.CreatedDateTime).ToList();
        }

        public static int NumberOfUnReadNotification()
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            // Counts the rows whose IsRead is false.
            var totalItems = database.Table<InboxItem>().Where(x => x.IsRead == false).ToList();
            database.Close();
            return totalItems.Count();
        }

        /// <summary>
        /// Opening an item marks it read and saves it, so NumberOfUnReadNotification drops by one
        /// if the item was unread.
        /// </summary>
        public static InboxItem GetInboxItem(int inboxitemID)
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            var item = database.Table<InboxItem>().Where(x => x.ID == inboxitemID).FirstOrDefault();
            item.IsRead = true;
            database.Update(item);
            database.Close();
            return item;
        }

        public static void SetBookmark(int inboxitemID)
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            var item = database.Table<InboxItem>().Where(x => x.ID == inboxitemID).FirstOrDefault();

            // Flips the flag, so calling this twice restores the original state.
            item.IsBookmarked = !item.IsBookmarked;
            database.Update(item);
            database.Close();
        }

        public static void DeleteInbox(int inboxitemID)
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            var item = database.Table<InboxItem>().Where(x => x.ID == inboxitemID).FirstOrDefault();
            database.Delete(item);
            database.Close();
        }

        public static void DeleteAllInbox()
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            // Empties the whole inbox table.
            database.DeleteAll<InboxItem>();
            database.Close();
        }
    }
}
