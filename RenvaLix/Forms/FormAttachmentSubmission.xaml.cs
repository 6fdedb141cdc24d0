/*
 * Shows a portal form in a web view and turns the back action into a step back through that form's
 * breadcrumbs while it has more than two entries. The constructor installs the back action first
 * and then sets two GlobalVariable flags before loading the page. Loading needs a connection;
 * otherwise it only shows a toast. Unlike the approval inbox, this back action doesn't check
 * whether the web view is visible.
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
    public partial class FormAttachmentSubmission : CustomContentPage
    {
        public FormAttachmentSubmission()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            if (EnableBackButtonOverride)
            {
                // This is set only when EnableBackButtonOverride is true at construction. The
                // script is run whether or not the web view is visible.
                CustomBackButtonAction = async () =>
                {
                    // javascript to get breadcrumbs length as value
                    var getBreadCrumbsLength = await WebViewPengumpulanKehadiran.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                    // A null or empty result from the script skips parsing and pops the page.
                    if (!string.IsNullOrEmpty(getBreadCrumbsLength))
                    {
                        int breadCrumbLength = 0;
                        // "4" runs the form's own back, while "2", "0" or an unparsable value such
                        // as "x" pops the page instead.
                        if (int.TryParse(getBreadCrumbsLength, out breadCrumbLength) && breadCrumbLength > 2)
                        {
                            // Override Back action in show page if breadcrumb length > 2
                            // Go back for previous breadcrumb
                            await WebViewPengumpulanKehadiran.EvaluateJavascript("javascript: _fwm_formBack();");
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
                };
            }
            // These shared static values are written before loading starts, so they are already
            // set even when the device is offline and no page is loaded.
            GlobalVariable.TAG_FROM_PAGE = "AttachmentSubmission";
            GlobalVariable.TAG_LOADING = true;
            this.LoadDataPengumpulanKehadiran();
        }

        /// <summary>
        /// The log entry and the Source assignment happen only when connected. Any exception is
        /// shown as a toast instead of being thrown.
        /// </summary>
        public void LoadDataPengumpulanKehadiran()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Pengumpulan Kehadiran");
                    // The base URL, token, fixed flags and a fragment that names the form are
                    // joined by plain concatenation.
                    WebViewPengumpulanKehadiran.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRNTM025:1";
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
