/*
 * Shows three web views on one page, each loading a different form from the portal URL with the
 * user's access token, and lets the user switch between them by tapping. The constructor installs
 * a back-button action, sets the shared GlobalVariable tags, loads the personal-data view, and
 * then wires the tap gestures in LoadContent. Each tap handler sets the same two GlobalVariable
 * tags, shows only its own web view and highlight frame, and calls the matching Load method. That
 * Load method checks connectivity, logs the view and assigns the web view's Source. The back
 * action asks the visible web view for its breadcrumb count to choose between stepping back inside
 * the web form and popping the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;

using RenvaLix.CustomControls;
using RenvaLix.Constants;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using Newtonsoft.Json;
using RenvaLix.Bussines;

namespace RenvaLix.Forms
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class FormMasterData : CustomContentPage
	{
        public FormMasterData()
        {
            InitializeComponent();

            // The override is installed only if EnableBackButtonOverride is true when the page is
            // built; otherwise CustomBackButtonAction is left unset here.
            if (EnableBackButtonOverride)
            {
                // The three visibility checks below are separate ifs, not else-ifs, so each web
                // view is tested in turn and any that is visible runs its own breadcrumb logic.
                CustomBackButtonAction = async () =>
                {
                    if (WebviewDataKeluarga.IsVisible)
                    {
                        // The script returns how many items are in the first breadcrumbs element's
                        // first child; EvaluateJavascript hands the result back as a string.
                        var resultBack = await WebviewDataKeluarga.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        // An empty or null result, such as when the script produced no value,
                        // falls through to popping the page.
                        if (!String.IsNullOrEmpty(resultBack))
                        {
                            int breadCrumbLength = 0;
                            if (Int32.TryParse(resultBack, out breadCrumbLength))
                            {
                                // A count above 2 means the web form can step back on its own: "3"
                                // calls _fwm_formBack, while "2" or "1" pops this page with
                                // animation.
                                if (breadCrumbLength > 2)
                                {
                                    await WebviewDataKeluarga.EvaluateJavascript("javascript: _fwm_formBack();");
                                }
                                else
                                {
                                    await Navigation.PopAsync(true);
                                }
                            }
                            else
                            {
                                // A non-numeric result, for example "undefined", also pops the
                                // page.
                                await Navigation.PopAsync(true);
                            }
                        }
                        else
                        {
                            await Navigation.PopAsync(true);
                        }
                    }

                    // Same breadcrumb test as the family view, run against the personal-data web
                    // view.
                    if (WebviewDataPribadi.IsVisible)
                    {
                        var resultBack = await WebviewDataPribadi.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if (!String.IsNullOrEmpty(resultBack))
                        {
                            int breadCrumbLength = 0;
                            if (Int32.TryParse(resultBack, out breadCrumbLength))
                            {
                                if (breadCrumbLength > 2)
                                {
                                    await WebviewDataPribadi.EvaluateJavascript("javascript: _fwm_formBack();");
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

                    // Same breadcrumb test again, run against the employment web view.
                    if (WebviewDataKaryawan.IsVisible)
                    {
                        var resultBack = await WebviewDataKaryawan.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if (!String.IsNullOrEmpty(resultBack))
                        {
                            int breadCrumbLength = 0;
                            if (Int32.TryParse(resultBack, out breadCrumbLength))
                            {
                                if (breadCrumbLength > 2)
                                {
                                    await WebviewDataKaryawan.EvaluateJavascript("javascript: _fwm_formBack();");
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
                };
            }

            // These tags are set before the first load, with the same values the personal-data tap
            // handler uses, so the shared state matches the view loaded at startup.
            GlobalVariable.TAG_FROM_PAGE = "DataPribadi";
            GlobalVariable.TAG_LOADING = true;

            LoadDataPribadi();

            // Runs after the first load, so the tap gestures exist only once LoadDataPribadi has
            // already assigned its Source.
            LoadContent();
        }

        /// <summary>
        /// Builds one tap recognizer per tab and attaches each to both its content view and its
        /// image view, so a tap on either area runs the same handler.
        /// </summary>
        public void LoadContent()
        {
            var tapGestureDataPribadi = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureDataPribadi.Tapped += (object sender, EventArgs e) =>
            {
                // The handler does nothing when its web view is already visible, so tapping the
                // active tab does not reload the page or log another view.
                if (!WebviewDataPribadi.IsVisible)
                {
                    GlobalVariable.TAG_FROM_PAGE = "DataPribadi";
                    GlobalVariable.TAG_LOADING = true;

                    WebviewDataPribadi.IsVisible = true;
                    WebviewDataKeluarga.IsVisible = false;
                    WebviewDataKaryawan.IsVisible = false;

                    // Only the selected tab's frame stays visible, and it is given the highlight
                    // color; the other two frames are hidden rather than recolored.
                    FrameDataKeluarga.IsVisible = false;
                    FrameDataPribadi.IsVisible = true;
                    FrameDataKaryawan.IsVisible = false;
                    FrameDataPribadi.BackgroundColor = Color.FromHex("#ec0510");

                    // Reassigning Source reloads the web view each time the user switches back to
                    // this tab.
                    LoadDataPribadi();
                }
            };

            ContentViewDataPribadi.GestureRecognizers.Add(tapGestureDataPribadi);
            ImageViewDataPribadi.GestureRecognizers.Add(tapGestureDataPribadi);

            var tapGestureDataKeluarga = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureDataKeluarga.Tapped += (object sender, EventArgs e) =>
            {
                if (!WebviewDataKeluarga.IsVisible)
                {
                    // The family tab stores "DataKeluarga" in the shared tag, and the tag is
                    // changed before the web view is shown and loaded.
                    GlobalVariable.TAG_FROM_PAGE = "DataKeluarga";
                    GlobalVariable.TAG_LOADING = true;

                    WebviewDataPribadi.IsVisible = false;
                    WebviewDataKeluarga.IsVisible = true;
                    WebviewDataKaryawan.IsVisible = false;

                    FrameDataKeluarga.IsVisible = true;
                    FrameDataPribadi.IsVisible = false;
                    FrameDataKaryawan.IsVisible = false;
                    FrameDataKeluarga.BackgroundColor = Color.FromHex("#ec0510");

                    LoadDataKeluarga();
                }
            };

            ContentViewDataKeluarga.GestureRecognizers.Add(tapGestureDataKeluarga);
            ImageViewDataKeluarga.GestureRecognizers.Add(tapGestureDataKeluarga);

            var tapGestureDataKaryawan= new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureDataKaryawan.Tapped += (object sender, EventArgs e) =>
            {
                if (!WebviewDataKaryawan.IsVisible)
                {
                    // The employment tab stores "DataKekaryawanan" even though its controls are
                    // named DataKaryawan.
                    GlobalVariable.TAG_FROM_PAGE = "DataKekaryawanan";
                    GlobalVariable.TAG_LOADING = true;

                    WebviewDataPribadi.IsVisible = false;
                    WebviewDataKeluarga.IsVisible = false;
                    WebviewDataKaryawan.IsVisible = true;

                    FrameDataKeluarga.IsVisible = false;
                    FrameDataPribadi.IsVisible = false;
                    FrameDataKaryawan.IsVisible = true;
                    FrameDataKaryawan.BackgroundColor = Color.FromHex("#ec0510");

                    LoadDataKekaryawanan();
                }
            };

            ContentViewDataKaryawan.GestureRecognizers.Add(tapGestureDataKaryawan);
            ImageViewDataKaryawan.GestureRecognizers.Add(tapGestureDataKaryawan);
        }

        /// <summary>
        /// The three Load methods differ only in the log label and the fragment after '#' in the
        /// URL. None of them changes visibility, so callers must show the right web view
        /// themselves.
        /// </summary>
        public void LoadDataKeluarga()
        {
            try
            {
                // When the device is offline, a toast is shown and the Source is left unchanged,
                // so the web view keeps whatever it showed before, or stays blank.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The view is logged before the Source is assigned, so a failure while
                    // building the URL still leaves the log entry.
                    LogHelper.AddLogActivities("Lihat", null, "Data Keluarga");

                    // The token is placed in the query string, and the fragment after '#' selects
                    // the form; assigning a string Source converts it to a URL source.
                    WebviewDataKeluarga.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRESS015:1,";
                }
                else
                {
                    DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as from logging or Source assignment, is shown to the user
                // as its message in a toast and is not rethrown.
                DependencyService.Get<IToastHelper>().Show(ex.Message);
            }
        }

        public void LoadDataPribadi()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Data Pribadi");

                    // The same pattern as LoadDataKeluarga, using the personal-data log label and
                    // fragment.
                    WebviewDataPribadi.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRESS014:1,";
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

        public void LoadDataKekaryawanan()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "Data Kekaryawanan");

                    // The same pattern again, using the employment log label and fragment.
                    WebviewDataKaryawan.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRESS003:1,";
                }
                else
                {
                    DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
                }
            }
            catch (Exception ex)
            {
                // Errors are reported only through a toast, so callers such as the tap handlers
                // never see the exception.
                DependencyService.Get<IToastHelper>().Show(ex.Message);
            }
            
        }
    }
}
