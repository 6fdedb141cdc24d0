/*
 * Hosts a portal web form in a WebView and loads it with the user's access token, but only when
 * the device is online. The back button is overridden. While the page's breadcrumb trail has more
 * than two entries, back runs the form's own back script. Otherwise, back leaves the page.
 * OnAppearing retries the load when the constructor could not load anything.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvaLix.Constants;
using Plugin.Connectivity;
using RenvaLix.Interfaces;
using RenvaLix.CustomControls;
using RenvaLix.Entities;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormUnattendanceRealizaation : CustomContentPage
    {
        public FormUnattendanceRealizaation()
        {
            InitializeComponent();

            if (EnableBackButtonOverride == true)
            {
                CustomBackButtonAction = async () =>
                {
                    // Counts the children of the first child of the first 'breadcrumbs' element
                    // and returns the count as a string. Example: "3" runs _fwm_formBack, while
                    // "2", an empty result or a non-number pops the page.
                    var resultLength = await WebViewRealisasiKetidakhadiran.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");

                    if (!String.IsNullOrEmpty(resultLength))
                    {

                        int lengthPage = 0;

                        if (int.TryParse(resultLength, out lengthPage))
                        {

                            if (lengthPage > 2)
                            {
                                await WebViewRealisasiKetidakhadiran.EvaluateJavascript("javascript: _fwm_formBack();");
                            }
                            else {
                                await Navigation.PopAsync();
                            }
                        }
                        else
                        {

                            await Navigation.PopAsync();
                        }
                    }
                    else
                    {

                        await Navigation.PopAsync();
                    }
                };
            }

            GlobalVariable.TAG_FROM_PAGE = "UnattendanceRealization";
            GlobalVariable.TAG_LOADING = true;

            LoadDataRealisasiKetidakhadiran();
        }

        public void LoadDataRealisasiKetidakhadiran()
        {
            try
            {

                // When offline, only a toast is shown and Source stays null, so OnAppearing tries
                // again later.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The view is logged only when online, before the page starts loading.
                    Bussines.LogHelper.AddLogActivities("Lihat", null, "Realisasi Ketidakhadiran");

                    // The URL is built from PortalUrl, the stored access token and fixed query and
                    // fragment parts.
                    WebViewRealisasiKetidakhadiran.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token="+Helpers.Settings.AccessTokenUser+"&loadforms=1&appheader=0#AHMHRNTM024:1";
                }
                else
                {
                    DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
                }
            }
            catch (Exception ex)
            {
                // An exception from logging or setting the source is shown as a toast instead of
                // being rethrown.
                DependencyService.Get<IToastHelper>().Show(ex.Message);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads only when nothing is loaded yet (offline when the page was built), so the form
            // keeps the user's entries when the page shows again.
            if (WebViewRealisasiKetidakhadiran.Source == null)
                LoadDataRealisasiKetidakhadiran();
        }
    }
}
