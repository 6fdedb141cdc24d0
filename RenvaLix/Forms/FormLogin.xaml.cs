using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Plugin.Connectivity;

using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormLogin : ContentPage
    {
        /// <summary>
        /// isSessionEnded is true after a logout or an expired session: the ended session's cookies
        /// are dropped so the next sign-in starts clean.
        /// </summary>
        public FormLogin(bool isSessionEnded)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            if (isSessionEnded)
            {
                // Both holders get the same new container. SignIn and the later requests store and
                // read cookies through App.GlobalCookieContainer.
                UserCookies.CookieContainer = new CookieContainer();
                App.GlobalCookieContainer = UserCookies.CookieContainer;
            }

            // The list order must match SignIn, which maps index 0 to DomainName1HomeRealm and any
            // other index to DomainName2HomeRealm.
            PickerDomain.ItemsSource = new List<string> { Constants.Constants.DomainName1, Constants.Constants.DomainName2 };
            PickerDomain.SelectedIndex = 0;

            var TapGestureRecognizerForgetPassword = new TapGestureRecognizer();
            TapGestureRecognizerForgetPassword.Tapped += async (s, e) =>
            {
                await Navigation.PushAsync(new FormForgetPassword());
            };
            LabelForgetPassword.GestureRecognizers.Add(TapGestureRecognizerForgetPassword);
        }

        /// <summary>
        /// A stored session goes straight to the home menu with its cookies put back; otherwise the
        /// login page stays.
        /// </summary>
        public async void Start()
        {
            if (Settings.Login)
            {
                // Cookies are put back on the portal address with path "/", the same address
                // SignIn reads them from.
                var portalUri = new Uri(WebServiceUrls.PortalUrl);
                AddSessionCookie(portalUri, "FedAuth", Settings.FedAuth);
                AddSessionCookie(portalUri, "FedAuth1", Settings.FedAuth1);
                AddSessionCookie(portalUri, "MSISAuthenticated", Settings.MSISAuthenticated);
                AddSessionCookie(portalUri, "MSISSignOut", Settings.MSISSignOut);
                AddSessionCookie(portalUri, "MSISLoopDetection", Settings.MSISLoopDetection);

                await Navigation.PushAsync(new FormHomeMenu());
                // Removed after the push so that back from the home menu does not return to login.
                Navigation.RemovePage(this);
            }
        }

        private static void AddSessionCookie(Uri uri, string name, string value)
        {
            // SignIn stores absent optional cookies as empty strings; those are skipped instead of
            // being added as empty cookies.
            if (!string.IsNullOrEmpty(value))
                App.GlobalCookieContainer.Add(uri, new Cookie(name, value, "/"));
        }

        private async void ButtonLogin_Clicked(object sender, EventArgs e)
        {
            // The user name must contain non-space text, but the password is only checked for
            // empty and is sent untrimmed.
            if (string.IsNullOrWhiteSpace(EntryUsername.Text) || string.IsNullOrEmpty(EntryPassword.Text))
            {
                await DisplayAlert("Perhatian", "Silakan masukkan nama pengguna dan kata sandi Anda", "OK");
                return;
            }

            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Perhatian", "Tidak dapat terhubung dengan jaringan internet", "OK");
                return;
            }

            string username = PickerDomain.SelectedItem + "\\" + EntryUsername.Text.Trim();

            DependencyService.Get<IProgressDialogHelper>().Show("Sedang memuat...");

            try
            {
                if (await SignIn(username, EntryPassword.Text))
                {
                    await GetUserInfo();
                    await LoginHelper.AddTokenUser();

                    // The custom address is fetched only when user info gave no e-mail; otherwise
                    // null is passed on.
                    string customEmail = string.IsNullOrEmpty(Settings.Email) ? await GetCustomEmail() : null;

                    // Hidden before OpenActivation, which shows an action sheet and navigates.
                    DependencyService.Get<IProgressDialogHelper>().Hide();

                    await OpenActivation(customEmail);
                }
                else
                {
                    DependencyService.Get<IProgressDialogHelper>().Hide();

                    await DisplayAlert("Perhatian", "Nama pengguna atau kata sandi Anda salah", "OK");
                }
            }
            catch (Exception exception)
            {
                // Every path out of the try hides the dialog, and a failure from any request shows
                // its message.
                DependencyService.Get<IProgressDialogHelper>().Hide();

                await DisplayAlert("Perhatian", exception.Message, "OK");
            }
        }

        /// <summary>
        /// The portal answers a request without a session with a redirect to the sign-in service of
        /// the chosen domain's home realm; the credentials posted there give the session cookies.
        /// </summary>
        private async Task<bool> SignIn(string username, string password)
        {
            string homeRealm = PickerDomain.SelectedIndex == 0 ? WebServiceUrls.DomainName1HomeRealm : WebServiceUrls.DomainName2HomeRealm;

            // Redirects are not followed, so the Location header of the portal's answer can be
            // read. The shared container keeps the cookies set along the way.
            using (var httpClientHandler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                var responsePortal = await httpClient.GetAsync(WebServiceUrls.PortalUrl + "?whr=" + WebUtility.UrlEncode(homeRealm));
                // A response without a redirect gives no address to post to and counts as a failed
                // sign-in.
                if (responsePortal.Headers.Location == null)
                    return false;

                var httpContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("UserName", username),
                    new KeyValuePair<string, string>("Password", password),
                    new KeyValuePair<string, string>("AuthMethod", "FormsAuthentication")
                });

                // Location may be relative, so it is resolved against the portal address. The
                // response is not read; success is judged only by the FedAuth cookie below.
                await httpClient.PostAsync(new Uri(new Uri(WebServiceUrls.PortalUrl), responsePortal.Headers.Location), httpContent);
            }

            var cookies = App.GlobalCookieContainer.GetCookies(new Uri(WebServiceUrls.PortalUrl));
            // FedAuth is required. The other cookies are optional and stored as empty strings when
            // absent.
            if (cookies["FedAuth"] == null)
                return false;

            Settings.FedAuth = cookies["FedAuth"].Value;
            Settings.FedAuth1 = cookies["FedAuth1"]?.Value ?? string.Empty;
            Settings.MSISAuthenticated = cookies["MSISAuthenticated"]?.Value ?? string.Empty;
            Settings.MSISSignOut = cookies["MSISSignOut"]?.Value ?? string.Empty;
            Settings.MSISLoopDetection = cookies["MSISLoopDetection"]?.Value ?? string.Empty;
            // Stored with the domain prefix; GetUserInfo and GetCustomEmail post this value.
            Settings.Username = username;

            return true;
        }

        private async Task GetUserInfo()
        {
            var httpContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", Settings.Username)
            });

            using (var httpClientHandler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                var responseMessage = await httpClient.PostAsync(WebServiceUrls.WebServiceUrlGetUserInfo, httpContent);
                var userInfo = JsonConvert.DeserializeObject<UserInfo>(await responseMessage.Content.ReadAsStringAsync());

                // A null body or missing data leaves NRP and Email empty instead of throwing.
                Settings.NRP = userInfo?.data?.Nrp ?? string.Empty;
                Settings.Email = userInfo?.data?.Email ?? string.Empty;
            }
        }

        /// <summary>
        /// The address the user registered before, or empty when there is none.
        /// </summary>
        private async Task<string> GetCustomEmail()
        {
            var httpContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", Settings.Username)
            });

            using (var httpClientHandler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                var responseMessage = await httpClient.PostAsync(WebServiceUrls.WebServiceUrlGetCustomEmail, httpContent);
                // A JSON null becomes an empty string. A body that is not JSON throws, and the
                // caller shows its message.
                return JsonConvert.DeserializeObject<string>(await responseMessage.Content.ReadAsStringAsync()) ?? string.Empty;
            }
        }

        private async Task OpenActivation(string customEmail)
        {
            Page nextPage;

            if (!string.IsNullOrEmpty(Settings.Email))
            {
                // Cancel or dismissal returns without navigating, leaving the user on the login
                // page after sign-in has already run.
                string action = await DisplayActionSheet("Kirim kode aktivasi melalui:", "Batal", null, "E-mail", "SMS");
                if (action == "E-mail")
                    nextPage = new FormActivation(ActivationMethod.Email);
                else if (action == "SMS")
                    nextPage = new FormActivation(ActivationMethod.SMS);
                else
                    return;
            }
            else if (!string.IsNullOrEmpty(customEmail))
            {
                Settings.CustomEmail = customEmail;
                nextPage = new FormActivation(ActivationMethod.CustomEmail);
            }
            else
            {
                nextPage = new FormCustomEmail();
            }

            await Navigation.PushAsync(nextPage);
            // Removed after the push so that back from the next page skips the login page.
            Navigation.RemovePage(this);
        }
    }
}
