/*
 * Opens an approval inbox by pointing a web view at a portal page built from the portal base URL
 * and the user's access token. It also makes the back action step back inside that page before
 * leaving it. The constructor loads the page first and then installs the back action. That action
 * asks the page how many breadcrumb entries it has, and uses the count to choose between the
 * page's own back and popping this page.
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
    public partial class FormApprovalInbox : CustomContentPage
    {
        public FormApprovalInbox()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Runs once per construction. With no connection, only a toast is shown and Source is
            // not set here.
            this.LoadApprove();
            if (EnableBackButtonOverride)
            {
                // This action is installed only if EnableBackButtonOverride is already true while
                // the constructor runs.
                CustomBackButtonAction = async () =>
                {
                    // If the web view is hidden, the script call is skipped and the page is popped
                    // straight away.
                    if (WebViewApprovalInbox.IsVisible)
                    {
                      
                        // javascript to get breadcrumbs length as value
                        var getBreadCrumbsLength = await WebViewApprovalInbox.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        // A null or empty script result also pops the page.
                        if (!string.IsNullOrEmpty(getBreadCrumbsLength))
                        {
                            int breadCrumbLength = 0;
                            // For example, "3" parses to 3 and runs the in-page back. "2" fails
                            // the test, and so does a non-number such as "abc", so with two or
                            // fewer entries back leaves this page.
                            if (int.TryParse(getBreadCrumbsLength, out breadCrumbLength) && breadCrumbLength > 2)
                            {
                                // Override Back action in show page if breadcrumb length > 2
                                // Go back for previous breadcrumb
                                await WebViewApprovalInbox.EvaluateJavascript("javascript: _fwm_formBack();");
                            }

                            else
                            {
                                await Navigation.PopAsync(true);
                                return;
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

        }

        /// <summary>
        /// Any exception, whether from logging or from setting Source, is caught and its message
        /// shown as a toast, so it never reaches the constructor.
        /// </summary>
        public void LoadApprove()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Persetujuan");
                    // Nothing is inserted between PortalUrl and "DefaultMobile.aspx", so the base
                    // URL has to end with a separator for this to form a valid address.
                    WebViewApprovalInbox.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0&#AHMITWFS001:1,";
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
