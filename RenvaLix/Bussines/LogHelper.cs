/*
 * Posts one activity record as form data to the log endpoint, with the app-wide cookie container
 * attached. The record holds the stored username plus the given action, title and module.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using RenvaLix.Constants;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using Xamarin.Forms;


namespace RenvaLix.Bussines
{
    public static class LogHelper
    {

        /// <summary>
        /// async void: the caller cannot await it, and a failed post (no network) is dropped. The
        /// response is not checked.
        /// </summary>
        public static async void AddLogActivities(string action, string newstitle, string module)
        {
            // The using declaration disposes the client when the method ends, either after the
            // await completes or after the exception is swallowed.
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer });

            var values = new[]
			{
				new KeyValuePair<string, string>("username", Settings.Username),
				new KeyValuePair<string, string>("action", action),
				new KeyValuePair<string, string>("newstitle", newstitle),
				new KeyValuePair<string, string>("module", module),
			};
            var content = new FormUrlEncodedContent(values);
            try
            {
                await client.PostAsync(WebServiceUrls.WebServiceUrlAddLogActivities, content);
            }
            catch (Exception)
            {
            }
        }
    }
}
