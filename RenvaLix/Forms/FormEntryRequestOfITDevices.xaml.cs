/*
 * Shows the IT-device request form from the portal in a web view. Its back handler steps back
 * inside the web form while the breadcrumb count is above 2 and otherwise pops this page. Unlike
 * the payslip page, this handler is always installed. The constructor sets shared GlobalVariable
 * tags and then starts the load.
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
    public partial class FormEntryRequestOfITDevices : CustomContentPage
    {
        public FormEntryRequestOfITDevices()
        {
            InitializeComponent();

            // set custom back action
            this.CustomBackButtonAction = async () =>
            {
                string resultString = await WebViewEntryRequestOfITDevices.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                if (!String.IsNullOrEmpty(resultString))
                {
                    int resultInt = 0;

                    // Text that fails to parse is handled like a count of 2 or less, so the page
                    // is popped.
                    if (Int32.TryParse(resultString, out resultInt))
                    {
                        if (resultInt > 2)
                        {
                            await WebViewEntryRequestOfITDevices.EvaluateJavascript("javascript: _fwm_formBack();");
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

            // These are set in the constructor, so the shared tags already hold these values when
            // the web view source is assigned. The loader sets TAG_FROM_PAGE again.
            GlobalVariable.TAG_FROM_PAGE = "MonitoringRequest";
            GlobalVariable.TAG_LOADING = true;
            LoadEntryRequestITDevices();
        }
        public async void LoadEntryRequestITDevices()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                LogHelper.AddLogActivities("Lihat", null, "MonitoringRequest");
                GlobalVariable.TAG_FROM_PAGE = "MonitoringRequest";
                // This URL leaves out the apploader parameter that the payslip page passes, and it
                // opens the form named after the "#".
                WebViewEntryRequestOfITDevices.Source = WebServiceUrls.PortalUrl +
                "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0" + "&" + "#AHMITHSR001:1,";
            }
            else
            {
                DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
            }
        }
    }
}
