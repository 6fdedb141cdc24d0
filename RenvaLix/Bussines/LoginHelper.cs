/*
 * Makes two calls keyed on the stored username. AddTokenUser posts it and ignores the reply, while
 * GetTokenUser posts it and stores the reply body as Settings.AccessTokenUser.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RenvaLix.Constants;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using Xamarin.Forms;

namespace RenvaLix.Bussines
{
    public static class LoginHelper
    {
        public static async Task AddTokenUser()
        {
            try
            {
                var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer });

                string username = Settings.Username;

                var values = new[]
                {
                    new KeyValuePair<string, string>("username", username)
                };

                var content = new FormUrlEncodedContent(values);

                await client.PostAsync(WebServiceUrls.WebServiceUrlAddUserToken, content);
            }
            catch
            {
                // Any failure, whatever its cause, is replaced by this fixed message, so callers
                // lose the inner exception.
                throw new Exception("Tidak dapat terhubung dengan server Korvex. Silakan cek koneksi Anda.\r\n\r\nKode kesalahan 00010");
            }
        }

        public static async Task GetTokenUser()
        {
            string username = Settings.Username;

            var values = new[]
            {
                new KeyValuePair<string, string>("username", username)
            };

            var content = new FormUrlEncodedContent(values);
            // There is no try block, so network errors propagate to the caller, and the body is
            // stored whatever the status code.
            Settings.AccessTokenUser = await (await (new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })).PostAsync(WebServiceUrls.WebServiceUrlGetTokenUser, content)).Content.ReadAsStringAsync();

            if (!string.IsNullOrEmpty(Settings.AccessTokenUser))
            {
                // Strips every double quote, so a JSON string reply "abc" is stored as abc.
                Settings.AccessTokenUser = Settings.AccessTokenUser.Replace("\"", "");
            }
        }
    }
}
