/*
 * Sends profile-picture requests for the current user to the web service and turns the JSON
 * replies into ResponseUploadPicture objects. UploadPictureProfile builds a URL-encoded form body
 * by hand and posts it with HttpWebRequest. GetPictureProfile posts the given name with HttpClient
 * instead. Both share App.GlobalCookieContainer, so cookies from earlier requests go with these
 * calls. Both treat only a reply whose status is 1 as success and return null in every other case.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using RenvaLix.Constants;
using RenvaLix.Interfaces;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace RenvaLix.Bussines
{
    public class AccountHelper
    {
        /// <summary>
        /// Reply shape for both the upload and the fetch; the callers accept it only when status
        /// equals 1.
        /// </summary>
        public class ResponseUploadPicture
        {
            public int status { get; set; }
            public string message { get; set; }
        }

        /// <summary>
        /// Posts the picture as form data. Returns the parsed response only when status is 1;
        /// otherwise, and on any exception, it returns null and shows a toast.
        /// </summary>
        public static async Task<ResponseUploadPicture> UploadPictureProfile(string filename, string imageBase64String)
        {
            try
            {
                var encodedusername = WebUtility.UrlEncode(Helpers.Settings.Username);
                var encodedfilename = WebUtility.UrlEncode(filename);
                // Each value is URL-encoded because base64 text can hold '+', '/' and '=', and a
                // form decoder would read an unencoded '+' back as a space.
                var encodedimageBase64String = WebUtility.UrlEncode(imageBase64String);

                var postRequestString = "username=" + encodedusername + "&imageFilename=" + encodedfilename +
                                        "&base64StringImage=" + encodedimageBase64String;
                var byteArray = Encoding.UTF8.GetBytes(postRequestString);

                var request = (HttpWebRequest)WebRequest.Create(WebServiceUrls.WebServiceUrlUploadPicture);
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";
                request.CookieContainer = App.GlobalCookieContainer;

                var dataStream = await request.GetRequestStreamAsync();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Dispose();

                var response = await request.GetResponseAsync();
                dataStream = response.GetResponseStream();
                var reader = new System.IO.StreamReader(dataStream);
                var responseFromServer = reader.ReadToEnd();

                // Disposed once the reply is read, before either return below.
                reader.Dispose();
                dataStream.Dispose();
                response.Dispose();

                // An empty reply returns null without a toast, unlike a non-success status or an
                // exception.
                if (!string.IsNullOrEmpty(responseFromServer))
                {
                    var result = JsonConvert.DeserializeObject<ResponseUploadPicture>(responseFromServer);
                    if (result != null && result.status == 1)
                    {
                        return result;
                    }

                    // if false 
                    DependencyService.Get<IToastHelper>().Show("Terjadi kesalahan pada saat mengganti foto profil");
                    return null;
                }

                return null;


            }
            catch (Exception)
            {
                DependencyService.Get<IToastHelper>().Show("Terjadi kesalahan pada saat mengganti foto profil");
                return null;
            }
        }

        /// <summary>
        /// Posts the username as form data and reuses the upload reply type. It returns null on any
        /// non-200 status, on a status other than 1, or after an exception.
        /// </summary>
        public static async Task<ResponseUploadPicture> GetPictureProfile(string name)
        {
            try
            {
                var values = new[]
                {
                    new KeyValuePair<string, string>("username", name)
                };

                var content = new FormUrlEncodedContent(values);
                // With redirects turned off, a 3xx reply keeps its own status code and so falls
                // into the non-OK branch below.
                var clientHandler = new HttpClientHandler()
                {
                    AllowAutoRedirect = false,
                    CookieContainer = App.GlobalCookieContainer
                };
                using var client = new HttpClient(clientHandler);


                using var response = await client.PostAsync(WebServiceUrls.WebServiceUrlGetPicture, content);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<ResponseUploadPicture>(await response.Content.ReadAsStringAsync());
                    
                    if (result != null && result.status == 1)
                    {
                        return result;
                    }

                    // if false 
                    return null;
                }

                return null;
            }
            catch (Exception ex)
            {
                // The toast shows the whole exception text, including its type and stack trace,
                // and the method then falls through to return null.
                DependencyService.Get<IToastHelper>().Show(ex.ToString());
            }

            return null;
        }
    }
}
