/*
 * Fetches news from the web service and parses HTML fragments out of each JSON item into NewsItem
 * or DetailNewsItem rows in the local SQLite database. The stored rows are then read back with
 * titles and descriptions shortened for list display. Each web loader writes the table first and
 * then rereads all of it, so the returned list includes rows stored by earlier calls. The database
 * loaders apply the same shortening with no network access. Requests share
 * App.GlobalCookieContainer, and connections come from the ISQLite dependency service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Newtonsoft.Json;
using PCLStorage;
using SQLite;
using RenvaLix.Constants;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Net;
using System.Globalization;

namespace RenvaLix.Bussines
{
    public class NewsHelper
    {
        /// <summary>
        /// GETs the news list and builds one NewsItem per JSON entry. InsertOrReplace keys each row
        /// on ID, so refetched items overwrite their earlier rows. Returns an empty list when the
        /// reply deserializes to null.
        /// </summary>
        public async static Task<List<NewsItem>> LoadNewsFromWebService()
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            List<NewsItem> listNewsItem = new List<NewsItem>();

            HttpClient myHttpClient = new HttpClient(new HttpClientHandler
            {
                AllowAutoRedirect = false,
                CookieContainer = App.GlobalCookieContainer
            });
            string url = WebServiceUrls.WebServiceUrlGetAllNews;

            // The HTTP status is not checked. Because AllowAutoRedirect is false, a redirect reply
            // is not followed, and its body is what reaches the deserializer.
            var myResponse = await (await myHttpClient.GetAsync(url)).Content.ReadAsStringAsync();
            var listNewsItemResult = JsonConvert.DeserializeObject<List<AbstractNewsItem>>(myResponse);
            if (listNewsItemResult != null)
            {
                listNewsItem = new List<NewsItem>();

                foreach (AbstractNewsItem item in listNewsItemResult)
                {
                    NewsItem newsItem = new NewsItem();
                    newsItem.ID = item.NewsID;

                    // Title parse
                    string title = item.NewsContent;
                    title = Regex.Unescape(title);
                    title = Regex.Unescape(title);

                    HtmlDocument htmlDocTitle = new HtmlDocument();
                    htmlDocTitle.LoadHtml(title);
                    var titleNode = htmlDocTitle.DocumentNode.Descendants("h2").FirstOrDefault();
                    if (titleNode != null)
                    {
                        // When no h2 exists Title stays unset; the truncation loops below skip an
                        // unset Title or Description.
                        newsItem.Title = titleNode.InnerText;
                    }

                    // Modified parse
                    var modifiedDate = htmlDocTitle.DocumentNode.Descendants("div").Where(d => d.Attributes.Contains("class") && d.Attributes["class"].Value.Contains("news-author")).FirstOrDefault();
                    if (modifiedDate != null)
                    {
                        // Keeps the text after the last comma, leading space included; "a, b, c"
                        // gives " c". Text with no comma is kept whole.
                        newsItem.Modified = modifiedDate.InnerText.Split(',').LastOrDefault();
                    }

                    // Desc parse
                    var description = htmlDocTitle.DocumentNode.Descendants("div").Where(d => d.Attributes.Contains("class") && d.Attributes["class"].Value.Contains("news-desc")).FirstOrDefault();
					if (description != null)
					{
						// Drops the first character of the description. On empty text Math.Min
						// gives 0, so the result is empty instead of an exception.
						newsItem.Description = description.InnerText.Substring(Math.Min(1, description.InnerText.Length));
					}

                    database.InsertOrReplace(newsItem);
                }

                // The truncation and CoverImage changes below affect only the returned objects,
                // because no Update is issued. Insert(0, …) reverses table order, so the last row
                // read comes first.
                foreach (NewsItem item in database.Table<NewsItem>())
                {
                    // A null Title makes the lifted comparison false, so it stays null. A
                    // 45-character title becomes its first 30 characters plus "...", 33 characters
                    // in all.
                    if (item.Title?.Length > 30)
                    {
                        item.Title = item.Title.Substring(0, Math.Min(30, item.Title.Length)) + "...";
                    }

                    if (item.Description?.Length > 40)
                    {
                        item.Description = item.Description.Substring(0, Math.Min(40, item.Description.Length)) + "...";
                    }

                    // The cover URL is the image base URL with the ID appended; for example, ID 7
                    // gives the base URL followed by "7".
                    item.CoverImage = WebServiceUrls.WebServiceUrlImageNews + item.ID;
                    listNewsItem.Insert(0, item);
                }
            }

            return listNewsItem;
        }

        /// <summary>
        /// Same shaping as the second half of LoadNewsFromWebService, but without fetching. Returns
        /// an empty list for an empty table.
        /// </summary>
        public static List<NewsItem> LoadNewsFromDatabase()
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            List<NewsItem> listNewsItem = new List<NewsItem>();

            foreach (NewsItem item in database.Table<NewsItem>())
            {
                if (item.Title?.Length > 30)
                {
                    item.Title = item.Title.Substring(0, Math.Min(30, item.Title.Length)) + "...";
                }

                if (item.Description?.Length > 40)
                {
                    item.Description = item.Description.Substring(0, Math.Min(40, item.Description.Length)) + "...";
                }

                item.CoverImage = WebServiceUrls.WebServiceUrlImageNews + item.ID;
                listNewsItem.Insert(0, item);
            }

            return listNewsItem;
        }

        /// <summary>
        /// POSTs the username and, when the reply parses, replaces the whole DetailNewsItem table.
        /// For each item it normalizes the content, derives a description, downloads its thumbnail
        /// into local storage, parses the published date and inserts the row. The result is sorted
        /// newest publishedDate first.
        /// </summary>
        public async static Task<List<DetailNewsItem>> LoadDetailNewsFromWebService()
        {
            using SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            ObservableCollection<DetailNewsItem> listDetailNewsItem = new ObservableCollection<DetailNewsItem>();

            // Get Data from Server
            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", Settings.Username)
            });

            HttpClientHandler myHttpClientHandler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                CookieContainer = App.GlobalCookieContainer
            };

            HttpClient myHttpClient = new HttpClient(myHttpClientHandler);
            string url = WebServiceUrls.WebServiceUrlGetAllNews;

            var myResponse = await (await myHttpClient.PostAsync(url, formContent)).Content.ReadAsStringAsync();
            listDetailNewsItem = JsonConvert.DeserializeObject<ObservableCollection<DetailNewsItem>>(myResponse);
            if (listDetailNewsItem != null)
            {
                // Clearing first means the table ends up holding only this reply's items, minus
                // any skipped by the thumbnail-name check.
                database.DeleteAll<DetailNewsItem>();

                foreach (DetailNewsItem item in listDetailNewsItem)
                {
                    // Removes CR, turns LF into <br /> and then decodes entities, so "a\r\nb"
                    // becomes "a<br />b".
                    item.content = item.content.Replace("\r", "");
                    item.content = item.content.Replace("\n", "<br />");
                    item.content = WebUtility.HtmlDecode(item.content);

                    HtmlDocument htmlDocTitle = new HtmlDocument();
                    htmlDocTitle.LoadHtml(item.content);

                    // Desc parse
                    var descNodes = htmlDocTitle.DocumentNode.Descendants("div").Where(d => d.Attributes.Contains("class") && d.Attributes["class"].Value.Contains("news-desc")).FirstOrDefault();
                    // When there is no news-desc div, the description falls back to the text of
                    // the whole content.
                    string desc = htmlDocTitle.DocumentNode.InnerText.Trim();
                    if (descNodes != null)
                    {
                        desc = descNodes.InnerText.Trim();
                    }

                    // A 50-character description becomes its first 40 characters plus "..."; 40 or
                    // fewer are kept unchanged.
                    if (desc.Length > 40)
                    {
                        item.description = desc.Substring(0, Math.Min(40, desc.Length)) + "...";
                    }
                    else
                    {
                        item.description = desc;
                    }

                    // Get Image from Server
                    url = WebServiceUrls.WebServiceUrlImageNews;
                    // Per-item form: the same username plus this item's id, posted to the image
                    // URL assigned just above.
                    formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", Settings.Username),
                        new KeyValuePair<string, string>("newsID", item.id.ToString())
                    });

                    // OpenIfExists reuses the folder when it already exists. The task is awaited
                    // only when the file is created.
                    var folder = FileSystem.Current.LocalStorage.CreateFolderAsync("RenvaLix", CreationCollisionOption.OpenIfExists);
                    string thumbName = Path.GetFileName(item.thumb);
                    // Path.GetFileName drops any directory part of thumb; an item whose name
                    // would point at the folder itself or its parent is left out, and the
                    // others are still stored.
                    if (string.IsNullOrEmpty(thumbName) || thumbName == "." || thumbName == "..")
                    {
                        continue;
                    }

                    // ReplaceExisting overwrites any file with the same name, so items sharing a
                    // thumb file name end up with one file, holding the last download.
                    var file = await (await folder).CreateFileAsync(thumbName, CreationCollisionOption.ReplaceExisting);
                    using (var resultStream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                    {
                        // The whole reply body is written to the file without a status check;
                        // .Result blocks until the bytes are read.
                        var result = (await myHttpClient.PostAsync(url, formContent)).Content.ReadAsByteArrayAsync().Result;
                        await resultStream.WriteAsync(result, 0, result.Length);
                    }

                    try
                    {
                        // The date needs a two-digit day, an English month name and a four-digit
                        // year, such as "05 March 2020". Text that does not match leaves
                        // publishedDate at its prior value.
                        item.publishedDate = DateTime.ParseExact(item.published, "dd MMMM yyyy", new CultureInfo("en-US"));
                    }
                    catch (Exception e1)
                    {
                    }

                    // The ", " suffix is stored with the row; "Name" becomes "Name, ".
                    item.author = item.author + ", ";
                    // thumb now holds the local file path, so LoadDetailNewsFromDatabase shows the
                    // downloaded image.
                    item.thumb = file.Path;

                    database.Insert(item);
                }

                listDetailNewsItem = new ObservableCollection<DetailNewsItem>();
                // Title shortening applies only in memory; stored titles stay full length.
                foreach (DetailNewsItem item in database.Table<DetailNewsItem>())
                {
                    if (item.title.Length > 30)
                    {
                        item.title = item.title.Substring(0, Math.Min(30, item.title.Length)) + "...";
                    }

                    listDetailNewsItem.Add(item);
                }
            }

            // Closes the connection taken at the start (an exception closes it as it leaves); later
            // calls get their own connection from GetConnection.
            database.Close();
            return listDetailNewsItem.OrderByDescending(x => x.publishedDate).ToList();
        }

        /// <summary>
        /// Reads the stored detail items with titles over 30 characters shortened to 30 plus "...",
        /// sorted newest publishedDate first, with no network access.
        /// </summary>
        public static List<DetailNewsItem> LoadDetailNewsFromDatabase()
        {
            SQLiteConnection database = DependencyService.Get<ISQLite>().GetConnection();
            ObservableCollection<DetailNewsItem> listDetailNewsItem = new ObservableCollection<DetailNewsItem>();

            foreach (DetailNewsItem item in database.Table<DetailNewsItem>())
            {
                if (item.title.Length > 30)
                {
                    item.title = item.title.Substring(0, Math.Min(30, item.title.Length)) + "...";
                }

                listDetailNewsItem.Add(item);
            }

            database.Close();
            return listDetailNewsItem.OrderByDescending(x => x.publishedDate).ToList();
        }
    }
}
