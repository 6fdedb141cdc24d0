/*
 * Loads a web form for gathering data from a reader into a WebView and routes the back button
 * through that form's breadcrumb depth. The constructor sets up the back handler first and then
 * loads the form. Loading checks connectivity, logs the view, records the shared page tag, and
 * points the WebView at the portal with the user's access token. Errors are shown only as toasts.
 */
using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.CustomControls;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormDataReader : CustomContentPage
    {
        public FormDataReader()
        {
            InitializeComponent();

            if (EnableBackButtonOverride)
            {
                // The handler is installed only when the base page's override flag is on. Unlike
                // the attendance page, it does not touch TAG_LOADING.
                CustomBackButtonAction = async () =>
                {
                    var result = await WebviewDataFromReader.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");

                    if (!string.IsNullOrEmpty(result))
                    {
                        int resultInt = 0;
                        // If the breadcrumb count parses and is above 2, for example "4", the web
                        // form's own back function runs. Counts of 2 or less, unparsable text, or
                        // an empty result pop this page from the navigation stack.
                        if (Int32.TryParse(result, out resultInt))
                        {
                            if (resultInt > 2)
                            {
                                await WebviewDataFromReader.EvaluateJavascript("javascript: _fwm_formBack();");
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
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                };
            }

            // Load Form Gathering From Reader (AHMHRNTM029)
            LoadDataFromReader();
        }

        public void LoadDataFromReader()
        {
            try
            {
                // Offline, nothing is loaded and a toast is shown instead.
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Data From Reader");

                    // The shared page tag is set only on the online path, so an offline visit
                    // leaves the previous page's tag in place.
                    GlobalVariable.TAG_FROM_PAGE = "DataReader";

                    // AHMHRNTM029 => Gathering Data From Reader
                    WebviewDataFromReader.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRNTM029:1";
                }
                else
                {
                    DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IToastHelper>().Show(ex.Message);
            }
        }
    }
}
