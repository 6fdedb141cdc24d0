/*
 * A page that embeds three web portal views (StokCuti, RequestCuti and LaporanKehadiran) and lets
 * the user switch between them with tap targets, showing one view and its highlight frame at a
 * time. The constructor opens on StokCuti, loads its URL and then wires the tap handlers. Each tap
 * handler sets the shared GlobalVariable tags, flips the visibility of the views and frames, and
 * calls the matching loader. Each loader builds a portal URL carrying the user's access token. An
 * optional back-button override asks the visible web page how deep its breadcrumb trail is, and
 * either steps back inside the web form or pops this page.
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
    public partial class FormTimeManagement : CustomContentPage
    {
        public FormTimeManagement()
        {
            InitializeComponent();
            // The custom back handling is only installed when the base page enables the override;
            // otherwise the default back behaviour applies.
            if (EnableBackButtonOverride)
            {
                // Each visible web view is checked in turn. Visibility is the only signal for
                // which tab is active, so the tap handlers must keep it consistent.
                CustomBackButtonAction = (async() =>
                {
                    if(WebviewRequestCuti.IsVisible)
                    {
                        // The script returns the number of entries in the first breadcrumbs
                        // element's first child. EvaluateJavascript yields that as a string, or
                        // empty or null when nothing comes back.
                        var resultLength = await WebviewRequestCuti.EvaluateJavascript ("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if(!string.IsNullOrEmpty(resultLength))
                        {
                            int length = 0;
                            // Example: a result of "3" parses to 3, so the web form steps back one
                            // level. A result of "2" pops the whole page.
                            if(int.TryParse(resultLength, out length))
                            {
                                // More than two breadcrumb entries means the user is inside a
                                // nested form, so the page's own _fwm_formBack function handles
                                // the back step instead of leaving the page.
                                if(length > 2)
                                {
                                    //javascript back button form
                                    await WebviewRequestCuti.EvaluateJavascript("javascript: _fwm_formBack();");
                                }
                                else
                                {
                                    await Navigation.PopAsync(true);
                                }
                            }
                            else
                            {
                                // A non-numeric result, such as "null" from a page without
                                // breadcrumbs, falls back to leaving the page.
                                await Navigation.PopAsync(true);
                            }
                        }
                        else
                        {
                            // An empty result also leaves the page, so the back button never does
                            // nothing.
                            await Navigation.PopAsync(true);
                        }
                    }
                    // Same breadcrumb check as above, applied to the StokCuti view.
                    if(WebviewStokCuti.IsVisible)
                    {
                        var resultLength = await WebviewStokCuti.EvaluateJavascript ("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if(!string.IsNullOrEmpty(resultLength))
                        {
                            int length = 0;
                            if(int.TryParse(resultLength, out length))
                            {
                                if(length > 2)
                                {
                                    //javascript back button form
                                    await WebviewStokCuti.EvaluateJavascript("javascript: _fwm_formBack();");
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
                    }
                    // Same breadcrumb check again, for the LaporanKehadiran view.
                    if(WebviewLaporanKehadiran.IsVisible)
                    {
                        var resultLength = await WebviewLaporanKehadiran.EvaluateJavascript ("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if(!string.IsNullOrEmpty(resultLength))
                        {
                            int length = 0;
                            if(int.TryParse(resultLength, out length))
                            {
                                if(length > 2)
                                {
                                    //javascript back button form
                                    await WebviewLaporanKehadiran.EvaluateJavascript("javascript: _fwm_formBack();");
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
                    }
                });
            }
            // The starting tags match the StokCuti view, which is the one loaded first.
            GlobalVariable.TAG_FROM_PAGE = "StokCuti";
            GlobalVariable.TAG_LOADING = true;
            LoadDataStokCuti();
            LoadContent();

        }

        /// <summary>
        /// Attaches new tap recognizers on every call. Calling it more than once would register
        /// duplicate handlers, and each tap would then run them all.
        /// </summary>
        public void LoadContent ()
        {
            //stok cuti button
            var tapStokCuti = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapStokCuti.Tapped += (sender, e) => {
                // Tapping the tab that is already shown does nothing, so its page is not reloaded
                // and the user's place in it is kept.
                if(!WebviewStokCuti.IsVisible)
                {
                    GlobalVariable.TAG_FROM_PAGE = "StokCuti";
                    GlobalVariable.TAG_LOADING = true;
                    WebviewStokCuti.IsVisible = true;
                    WebviewRequestCuti.IsVisible = false;
                    WebviewLaporanKehadiran.IsVisible = false;

                    // Only the selected tab's frame stays visible and is coloured red, which
                    // serves as the active-tab marker.
                    FrameRequestCuti.IsVisible = false;
                    FrameLaporanKehadiran.IsVisible = false;

                    FrameStokCuti.IsVisible = true;
                    FrameStokCuti.BackgroundColor = Color.FromHex ("#ec0510");

                    LoadDataStokCuti();
                }
            };
            // The label area and the icon share one recognizer, so a tap on either switches the
            // tab.
            ContentViewStokCuti.GestureRecognizers.Add (tapStokCuti);
            ImageViewStokCuti.GestureRecognizers.Add (tapStokCuti);

            //request cuti button
            var tapRequestCuti = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapRequestCuti.Tapped += (sender, e) => {
                if(!WebviewRequestCuti.IsVisible)
                {
                    // The tags are set before loading so that other code reading GlobalVariable
                    // sees the new tab and a pending load.
                    GlobalVariable.TAG_FROM_PAGE = "RequestCuti";
                    GlobalVariable.TAG_LOADING = true;
                    WebviewStokCuti.IsVisible = false;
                    WebviewRequestCuti.IsVisible = true;
                    WebviewLaporanKehadiran.IsVisible = false;

                    FrameStokCuti.IsVisible = false;
                    FrameLaporanKehadiran.IsVisible = false;

                    FrameRequestCuti.IsVisible = true;
                    FrameRequestCuti.BackgroundColor = Color.FromHex ("#ec0510");

                    LoadDataRequestCuti();
                }
            };
            ContentViewRequestCuti.GestureRecognizers.Add (tapRequestCuti);
            ImageViewRequestCuti.GestureRecognizers.Add (tapRequestCuti);

            //laporan kehadiran button
            var tapLaporanKehadiran = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapLaporanKehadiran.Tapped += (sender, e) => {
                if(!WebviewLaporanKehadiran.IsVisible)
                {
                    GlobalVariable.TAG_FROM_PAGE = "Attendance";
                    GlobalVariable.TAG_LOADING = true;
                    WebviewStokCuti.IsVisible = false;
                    WebviewRequestCuti.IsVisible = false;
                    WebviewLaporanKehadiran.IsVisible = true;

                    FrameStokCuti.IsVisible = false;
                    FrameRequestCuti.IsVisible = false;

                    FrameLaporanKehadiran.IsVisible = true;
                    FrameLaporanKehadiran.BackgroundColor = Color.FromHex ("#ec0510");

                    LoadAttendance();
                }
            };
            ContentViewLaporanKehadiran.GestureRecognizers.Add (tapLaporanKehadiran);
            ImageViewLaporanKehadiran.GestureRecognizers.Add (tapLaporanKehadiran);
        }

        /// <summary>
        /// Loads the StokCuti portal page only when a connection is present. Any exception is shown
        /// as a toast instead of being thrown to the caller.
        /// </summary>
        public void LoadDataStokCuti()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    //log activity
                    LogHelper.AddLogActivities("Lihat", null, "Stok Cuti");
                    // The URL is made of the portal base, the user's token in the query string,
                    // flags for forms and no app header, and a fragment that picks the form to
                    // open.
                    WebviewStokCuti.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRNTM072:1,";

                }
                else
                {
                    // When offline, the Source is left unchanged, so whatever was loaded before
                    // stays on screen, and a not-connected message is shown.
                    DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IToastHelper>().Show(ex.Message);
            }
        }

        /// <summary>
        /// Works like LoadDataStokCuti but targets the RequestCuti view with its own log label and
        /// fragment.
        /// </summary>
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
        /// Works like the other loaders but also adds mobileview=1 to the query, and uses a
        /// fragment without the ":1" suffix.
        /// </summary>
        public void LoadAttendance()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Laporan Kehadiran");
                    // The tag is set here as well, so direct callers get the same state as the tap
                    // handler.
                    GlobalVariable.TAG_FROM_PAGE = "Attendance";
                    WebviewLaporanKehadiran.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0&mobileview=1#AHMHRNTM082,";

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
