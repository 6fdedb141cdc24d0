/*
 * Runs the activation-code step of sign-in. Creating the page immediately asks the web service to
 * send a code by the chosen channel, and tapping the get-code label asks again. The user then
 * types the code, which is posted to a validation endpoint. A response body containing "true"
 * marks the user as logged in and replaces this page with the home menu. Every request uses
 * App.GlobalCookieContainer, so the session cookie goes with it. Any non-200 status is treated as
 * an expired session: a new login page is pushed and every other page is removed from the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;

using Newtonsoft.Json;

using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.Helpers;
using RenvaLix.Behaviors;
using RenvaLix.Interfaces;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormActivation : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and read by SendActivationCode to choose the request body
        /// and endpoint.
        /// </summary>
        ActivationMethod selectedActivationMethod;

        public FormActivation(ActivationMethod selectedActivationMethod)
        {
            InitializeComponent();

            // Hides the navigation bar for this page only.
            NavigationPage.SetHasNavigationBar(this, false);

            this.selectedActivationMethod = selectedActivationMethod;

            var TapGestureRecognizerSendActivationCode = new TapGestureRecognizer();

            // Nothing is awaited here. SendActivationCode is async void, so it runs
            // fire-and-forget and relies on its own try/catch for errors.
            TapGestureRecognizerSendActivationCode.Tapped += async (s, e) =>
            {
                this.SendActivationCode();
            };

            LabelGetActivationCode.GestureRecognizers.Add(TapGestureRecognizerSendActivationCode);

            // Runs after the tap handler is attached, so the first code request goes out as soon
            // as the page is constructed, without waiting for a tap.
            SendActivationCode();
        }

        /// <summary>
        /// Shows a progress dialog, posts one request shaped by selectedActivationMethod, then
        /// hides the dialog. Exceptions are caught and shown, so Hide is reached on every path,
        /// including after the login redirect. If the method matches none of the three branches,
        /// nothing is sent and the dialog is just shown and hidden.
        /// </summary>
        private async void SendActivationCode()
        {
            DependencyService.Get<IProgressDialogHelper>().Show("Meminta kode aktivasi...");

            try
            {
                // Email and SMS post to the same URL and differ only in the "action" field.
                if (selectedActivationMethod == ActivationMethod.Email)
                {
                    var httpContentSendActivationCode = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", Settings.Username),
                        new KeyValuePair<string, string>("action", "email")
                    });

                    HttpResponseMessage responseMessageSendActivationCode;

                    // With AllowAutoRedirect off, a redirect response is not followed and reaches
                    // the status check as non-OK. The shared cookie container supplies the session
                    // cookie. The client and handler are disposed right after the call returns.
                    using (var httpClientHandler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })
                    using (var httpClient = new HttpClient(httpClientHandler))
                        responseMessageSendActivationCode = await httpClient.PostAsync(new Uri(WebServiceUrls.WebServiceGetActivationCodeUrl), httpContentSendActivationCode);

                    // Only 200 counts as success; every other status, redirects included, is
                    // handled as an expired session.
                    if (responseMessageSendActivationCode.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DependencyService.Get<IToastHelper>().Show("Kode aktivasi telah dikirimkan ke e-mail Anda");
                    }
                    else
                    {
                        await DisplayAlert("Perhatian", "Sesi Anda kadaluarsa, silakan masuk kembali", "OK");

                        var formLogin = new FormLogin(true);

                        await Navigation.PushAsync(formLogin);

                        // ToList takes a snapshot, so pages can be removed while looping.
                        // Afterwards the new login page is the only page on the stack, and Back
                        // cannot return to this page.
                        foreach (var page in Navigation.NavigationStack.ToList())
                        {
                            if (page != formLogin)
                                Navigation.RemovePage(page);
                        }
                    }
                }
                else if (selectedActivationMethod == ActivationMethod.SMS)
                {
                    // Same request as the email branch except that "action" is "sms".
                    var httpContentSendActivationCode = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", Settings.Username),
                        new KeyValuePair<string, string>("action", "sms")
                    });

                    HttpResponseMessage responseMessageSendActivationCode;

                    using (var httpClientHandler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })
                    using (var httpClient = new HttpClient(httpClientHandler))
                        responseMessageSendActivationCode = await httpClient.PostAsync(new Uri(WebServiceUrls.WebServiceGetActivationCodeUrl), httpContentSendActivationCode);

                    if (responseMessageSendActivationCode.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DependencyService.Get<IToastHelper>().Show("Kode aktivasi telah dikirimkan melalui SMS ke telepon genggam Anda");
                    }
                    else
                    {
                        await DisplayAlert("Perhatian", "Sesi Anda kadaluarsa, silakan masuk kembali", "OK");

                        var formLogin = new FormLogin(true);

                        await Navigation.PushAsync(formLogin);

                        foreach (var page in Navigation.NavigationStack.ToList())
                        {
                            if (page != formLogin)
                                Navigation.RemovePage(page);
                        }
                    }
                }
                else if (selectedActivationMethod == ActivationMethod.CustomEmail)
                {
                    // CustomEmail posts to its own URL and sends the stored custom address in
                    // place of an "action" field.
                    var httpContentSendActivationCode = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", Settings.Username),
                        new KeyValuePair<string, string>("email", Settings.CustomEmail),
                    });

                    HttpResponseMessage responseMessageSendActivationCode;

                    using (var httpClientHandler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })
                    using (var httpClient = new HttpClient(httpClientHandler))
                        responseMessageSendActivationCode = await httpClient.PostAsync(new Uri(WebServiceUrls.WebServiceGetActivationCodeCustomEmailUrl), httpContentSendActivationCode);

                    if (responseMessageSendActivationCode.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DependencyService.Get<IToastHelper>().Show("Kode aktivasi telah dikirimkan ke e-mail Anda");
                    }
                    else
                    {
                        await DisplayAlert("Perhatian", "Sesi Anda kadaluarsa, silakan masuk kembali", "OK");

                        var formLogin = new FormLogin(true);

                        await Navigation.PushAsync(formLogin);

                        foreach (var page in Navigation.NavigationStack.ToList())
                        {
                            if (page != formLogin)
                                Navigation.RemovePage(page);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Network, URI and other failures show the exception message and leave the user on
                // this page, where the label can be tapped to retry.
                await DisplayAlert("Perhatian", exception.Message, "OK");
            }

            DependencyService.Get<IProgressDialogHelper>().Hide();
        }

        /// <summary>
        /// Validates the typed code against the web service, unless screenshot mode is on. The same
        /// success, expired-session and error handling as SendActivationCode applies.
        /// </summary>
        private async void ButtonActivate_Clicked(object sender, EventArgs e)
        {
            if (!Constants.Constants.IsScreenshotMode)
            {
                // Null or whitespace-only input is rejected before any request is made. The
                // trimmed text is what gets sent.
                if (EntryActivationCode.Text != null && !string.IsNullOrEmpty(EntryActivationCode.Text.Trim()))
                {
                    DependencyService.Get<IProgressDialogHelper>().Show("Sedang memuat...");

                    try
                    {
                        var httpContent = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("username", Settings.Username),
                            new KeyValuePair<string, string>("code", EntryActivationCode.Text.Trim())
                        });

                        HttpResponseMessage responseMessage;

                        using (var httpClientHandler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer })
                        using (var httpClient = new HttpClient(httpClientHandler))
                            responseMessage = await httpClient.PostAsync(new Uri(WebServiceUrls.WebServiceValidateActivationCodeUrl), httpContent);

                        if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // The body is read only after a 200, so an empty body here means the
                            // server answered but gave no verdict.
                            var responseJson = await responseMessage.Content.ReadAsStringAsync();

                            if (!string.IsNullOrEmpty(responseJson))
                            {
                                // The body is not parsed as JSON. It is lowercased and searched
                                // for the substring "true", so a body such as {"Valid":True}
                                // passes.
                                if (responseJson.ToLower().Contains("true"))
                                {
                                    LogHelper.AddLogActivities("Login", null, "Login");

                                    Settings.Login = true;
                                    // Stored as local time in text form, day/month/year with a
                                    // 24-hour clock, for example 05/03/2021 14:07:09.
                                    Settings.LastLoginDateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                                    var formHomeMenu = new FormHomeMenu();

                                    // The home menu is pushed before this page is removed, so the
                                    // stack is never left without a page and Back from the home
                                    // menu does not return to activation.
                                    await Navigation.PushAsync(formHomeMenu);
                                    Navigation.RemovePage(this);
                                }
                                else
                                {
                                    // The user stays on this page and can type another code.
                                    await DisplayAlert("Perhatian", "Kode aktivasi salah", "OK");
                                }
                            }
                            else
                            {
                                await DisplayAlert("Perhatian", "Gagal untuk melakukan validasi kode aktivasi", "OK");
                            }
                        }
                        else
                        {
                            await DisplayAlert("Perhatian", "Sesi Anda kadaluarsa, silakan masuk kembali", "OK");

                            var formLogin = new FormLogin(true);

                            await Navigation.PushAsync(formLogin);

                            foreach (var page in Navigation.NavigationStack.ToList())
                            {
                                if (page != formLogin)
                                    Navigation.RemovePage(page);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        await DisplayAlert("Perhatian", exception.Message, "OK");
                    }

                    // Runs after every outcome. After a successful login it runs once navigation
                    // has already left this page.
                    DependencyService.Get<IProgressDialogHelper>().Hide();
                }
                else
                {
                    await DisplayAlert("Perhatian", "Silakan masukkan kode aktivasi", "OK");
                }
            }
            else
            {
                // Screenshot mode skips the input check, the web call and the activity log, and
                // marks the user as logged in directly.
                Settings.Login = true;
                Settings.LastLoginDateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                var formHomeMenu = new FormHomeMenu();

                await Navigation.PushAsync(formHomeMenu);
                Navigation.RemovePage(this);
            }
        }
    }
}
