/*
 * Shows an attendance report in a web view and adds a tap on a separate content view that opens
 * the reader data page. The constructor installs the breadcrumb-aware back action, then loads the
 * report, and then attaches the tap handler. This page doesn't call SetHasNavigationBar itself. It
 * also only sets GlobalVariable.TAG_FROM_PAGE when a connection is present.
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
    public partial class FormAttendance : CustomContentPage
    {
        public FormAttendance()
        {
            InitializeComponent();

            if (EnableBackButtonOverride)
            {
                // Installed only when EnableBackButtonOverride is true at construction. There is
                // no visibility check, so the script always runs first.
                CustomBackButtonAction = async () =>
                {
                    // javascript to get breadcrumbs length as value
                    var getBreadCrumbsLength = await WebviewAttendance.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                    if (!string.IsNullOrEmpty(getBreadCrumbsLength))
                    {
                        int breadCrumbLength = 0;
                        // When the count is above two, for example "5", the page's own back is
                        // called and this page stays open. Two or fewer, or a value that isn't a
                        // number, pops the page.
                        if (int.TryParse(getBreadCrumbsLength, out breadCrumbLength) && breadCrumbLength > 2)
                        {
                            // Override Back action in show page if breadcrumb length > 2
                            // Go back for previous breadcrumb
                            await WebviewAttendance.EvaluateJavascript("javascript: _fwm_formBack();");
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
            // The report load comes before the tap handler is attached, and an offline failure
            // inside it doesn't stop the handler from being added.
            this.LoadAttendance();
            this.GoToPageAttandanceDataFromReader();
        }

        public void LoadAttendance()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Laporan Kehadiran");
                    // This is written only inside the connected branch, so an offline open leaves
                    // the previous value in place.
                    GlobalVariable.TAG_FROM_PAGE = "Attendance";
                    WebviewAttendance.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0&mobileview=1#AHMHRNTM082,";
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

        /// <summary>
        /// Each call adds another recognizer. The constructor calls it once, so one tap pushes
        /// exactly one FormDataReader.
        /// </summary>
        public void GoToPageAttandanceDataFromReader()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            // A new FormDataReader is created on every tap. Repeated taps can push several copies
            // onto the navigation stack.
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                await Navigation.PushAsync(new FormDataReader());
            };
            ContentViewReader.GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
}
