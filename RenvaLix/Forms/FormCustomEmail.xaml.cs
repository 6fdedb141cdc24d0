/*
 * Asks for an email address when none is registered, saves it to a web service, and then moves on
 * to activation by email. The button handler validates the input locally before any network call
 * is made. A valid address is posted as form data together with the stored username, using the
 * app-wide cookie container. Only an HTTP 200 response stores the address and replaces this page
 * with the activation page. A progress dialog covers the request.
 */
using RenvaLix.Behaviors;
using RenvaLix.Constants;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using RenvaLix.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormCustomEmail : ContentPage
    {
        public FormCustomEmail()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // The alert is started without being awaited, so the constructor finishes while the
            // message is still showing.
            DisplayAlert("Perhatian", "Alamat e-mail belum terdaftar. Silakan masukkan alamat e-mail Anda", "OK");
        }

        async void ButtonCustomEmail_Clicked(object sender, EventArgs e)
        {
            var email = EntryCustomEmail.Text;
            if (string.IsNullOrEmpty(email))
            {
                await DisplayAlert("Perhatian", "Silakan masukkan alamat e-mail Anda", "OK");
            }
            else
            {
                // An address that is empty or fails the format check never reaches the network.
                // Each case gets its own alert.
                if (Utilities.IsValidEmailAddress(email))
                {
                    DependencyService.Get<IProgressDialogHelper>().Show("Menyimpan alamat e-mail...");

                    try
                    {
                        var content = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("username", Settings.Username),
                            new KeyValuePair<string, string>("email", email)
                        });

                        // Redirects are not followed, so a redirect response keeps its 3xx status
                        // and does not count as success. Cookies come from the shared App
                        // container.
                        HttpClientHandler handler = new HttpClientHandler()
                        {
                            AllowAutoRedirect = false,
                            CookieContainer = App.GlobalCookieContainer
                        };

                        using HttpClient client = new HttpClient(handler);
                        Uri restUrl = new Uri(WebServiceUrls.WebServiceSaveCustomEmailUrl);

                        using var httpResponseMessage = await client.PostAsync(restUrl, content);
                        // On success, the address is written to both CustomEmail and Email before
                        // navigating, so that the activation page can read the saved values.
                        if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                        {
                            Settings.CustomEmail = email;
                            Settings.Email = email;

                            await Navigation.PushAsync(new FormActivation(ActivationMethod.CustomEmail));
                            // This page is removed after the push, so going back from activation
                            // skips the email entry step.
                            Navigation.RemovePage(this);
                        }
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Perhatian", "Terjadi kesalahan \n" + ex.Message, "OK");
                    }

                    // This sits outside the try block, so the dialog is hidden after a success, a
                    // non-200 response or an exception.
                    DependencyService.Get<IProgressDialogHelper>().Hide();
                }
                else
                {
                    await DisplayAlert("Perhatian", "Format alamat e-mail yang Anda masukkan salah", "OK");
                }
            }
        }
    }
}
