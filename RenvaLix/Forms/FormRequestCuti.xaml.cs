/*
 * Shows a leave-request portal form in a web view, and lets the back button step back through the
 * web form's own pages before leaving this page. The constructor sets up the back action, sets
 * shared global tags, then loads the portal URL with the user's access token when the device is
 * online; otherwise it shows a toast.
 */
using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.CustomControls;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormRequestCuti : CustomContentPage
    {
        public FormRequestCuti()
        {
            InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, true);

            // The custom back action is installed only when the base page enables the override,
            // and it does nothing while the web view is hidden.
            if (EnableBackButtonOverride)
            {
                CustomBackButtonAction = ( async() =>
                {
                    if (WebviewRequestCuti.IsVisible)
                    {
                        // Reads how many breadcrumb entries the loaded page has; an empty or
                        // non-numeric result falls back to leaving this page.
                        var length = await WebviewRequestCuti.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if (!string.IsNullOrEmpty(length))
                        {
                            int _length = 0;
                            if (int.TryParse(length, out _length))
                            {
                                // Example: 3 breadcrumb entries runs the web form's own back
                                // function, while 2 or fewer pops this page.
                                if (_length > 2)
                                    await WebviewRequestCuti.EvaluateJavascript("javascript: _fwm_formBack();");
                                else
                                    await Navigation.PopAsync(true);
                            }
                            else
                                await Navigation.PopAsync(true);
                        }
                        else
                            await Navigation.PopAsync(true);
                    }
                });
            }

            GlobalVariable.TAG_FROM_PAGE = "RequestCuti";
            GlobalVariable.TAG_LOADING = true;

            LoadDataRequestCuti();
        }
        public void LoadDataRequestCuti()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Leave Request");
                    WebviewRequestCuti.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRNTM023:1,";
                }
                else
                    DependencyService.Get<Interfaces.IToastHelper>().Show("Anda tidak terhubung dengan internet");

            }
            catch (Exception ex)
            {
                // Any exception while checking connectivity or setting the source is shown as a
                // toast instead of propagating out of the constructor.
                DependencyService.Get<Interfaces.IToastHelper>().Show(ex.Message);
            }
            
        }
    }
}
