/*
 * Shows a web form for correcting attendance records inside a WebView and ties the hardware back
 * button to that form's own navigation. The constructor installs the back handler, sets shared
 * static tags in GlobalVariable, and then loads the form. Loading needs a network connection and
 * an access token from Settings. Any failure is shown as a toast rather than thrown.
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
    public partial class FormCorrectionAbsence : CustomContentPage
    {
        public FormCorrectionAbsence()
        {
            InitializeComponent();

            // The override only applies when the base page enables it. The page's breadcrumb trail
            // decides between stepping back inside the web form and leaving the page.
            if (EnableBackButtonOverride)
            {
                CustomBackButtonAction = async () =>
                {
                    // This counts the children of the first child of the first "breadcrumbs"
                    // element. An empty or null result pops the page.
                    var result = await WebViewKoreksiAbsen.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");

                    if (!string.IsNullOrEmpty(result))
                    {
                        int resultInt = 0;
                        // For example, "3" makes the page call _fwm_formBack to go back one step
                        // in the web form. "2" or non-numeric text such as "null" pops the native
                        // page.
                        if (Int32.TryParse(result, out resultInt))
                        {
                            if (resultInt > 2)
                            {
                                await WebViewKoreksiAbsen.EvaluateJavascript("javascript: _fwm_formBack();");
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

            // These shared tags are set before the load on every construction, even when the
            // device is offline.
            GlobalVariable.TAG_FROM_PAGE = "CorrectionAbsence";
            GlobalVariable.TAG_LOADING = true;

            // Load Form Koreksi Absen (AHMHRNTM026)
            LoadDataKoreksiAbsen();
        }

        public void LoadDataKoreksiAbsen()
        {
            try
            {
                // When offline, the WebView source is left unset and only a toast appears. When
                // online, the view is logged first, and then the portal URL carrying the user's
                // access token is loaded.
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Koreksi Absen");

                    // AHMHRNTM026 => CorrectionAbsence
                    WebViewKoreksiAbsen.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRNTM026:1";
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
