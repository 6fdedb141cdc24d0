/*
 * Shows the payslip portal form in a web view and makes the back button step back inside that web
 * form before leaving the page. The constructor installs the back handler only when
 * EnableBackButtonOverride is true, then loads the form. The handler asks the loaded page how deep
 * its breadcrumb trail is. It uses that count to choose between the page's own back function and
 * popping this page off the navigation stack.
 */
using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.CustomControls;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormEPayslip : CustomContentPage
    {
        public FormEPayslip()
        {
            InitializeComponent();

            if (EnableBackButtonOverride)
            {
                // set custom back action
                this.CustomBackButtonAction = async () =>
                {
                    // The script counts the children of the first child of the first "breadcrumbs"
                    // element, and the count comes back as a string.
                    string resultString = await WebviewEPayslip.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                    if (!String.IsNullOrEmpty(resultString))
                    {
                        int resultInt = 0;

                        if (Int32.TryParse(resultString, out resultInt))
                        {
                            // A count above 2 means the web form is past its first step. So "3"
                            // calls the page's back function, while "2", an empty result or
                            // non-numeric text pops this page.
                            if (resultInt > 2)
                            {
                                await WebviewEPayslip.EvaluateJavascript("javascript: _fwm_formBack();");
                            }
                            else
                            {
                                await Navigation.PopAsync(true);
                            }
                        }
                        else
                        {
                            await Navigation.PopAsync(true);
                        }
                    }
                    else
                    {
                        await Navigation.PopAsync(true);
                    }
                };
            }

            LoadEPayslip();
        }
        public void LoadEPayslip()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "E-Payslip");

                    // The user's access token travels in the query string, and the form to open is
                    // named after the "#". With no connection nothing is loaded and only a toast
                    // is shown.
                    WebviewEPayslip.Source = WebServiceUrls.PortalUrl +
                    "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0&apploader=0" + "#" + "AHMHRESS011:1,";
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
