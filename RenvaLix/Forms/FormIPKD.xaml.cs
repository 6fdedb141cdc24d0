/*
 * Shows three portal web views (monitoring, booking and check-in/out) on one page, with tap
 * targets that switch which one is visible. Each switch sets the shared GlobalVariable tags, logs
 * a view activity and loads the portal URL built from the user's access token. When back-button
 * override is enabled, pressing back asks the visible web view how deep its breadcrumb trail is.
 * It then steps back inside the web form or pops the page. The constructor loads monitoring before
 * the tab gestures are wired.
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
	public partial class FormIPKD : CustomContentPage
	{
		public FormIPKD()
		{
			// Must run first, because every step after it uses the named controls that the XAML
			// creates.
			InitializeComponent();

            // Without the override flag no custom action is assigned and the page keeps its
            // default back behaviour.
            if (EnableBackButtonOverride)
            {
                // Handles back for each visible web view in turn, so the tab that is showing
                // decides what back does.
                this.CustomBackButtonAction = async () =>
                {
                    if (this.WebviewMonitoring.IsVisible)
                    {
                        // The script counts the entries in the first child of the first element
                        // with class 'breadcrumbs' and returns that count as text.
                        var data = await this.WebviewMonitoring.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if (!string.IsNullOrEmpty(data))
                        {
                            int value = 0;
                            if (int.TryParse(data, out value))
                            {
                                // A count of 3 or more means the web form is nested, so its own
                                // back function runs and the page stays. A count of 2 falls
                                // through to popping the page.
                                if (value > 2)
                                {
                                    await this.WebviewMonitoring.EvaluateJavascript("javascript: _fwm_formBack();");
                                }
                                else
                                {
                                    await Navigation.PopAsync(true);
                                }
                            }
                            else
                            {
                                // A result that is not a number, like an empty result (checked
                                // above), is treated as having no nested form, and the page is
                                // popped.
                                await Navigation.PopAsync(true);
                            }
                        }
                        else
                        {
                            await Navigation.PopAsync(true);
                        }
                    }

                    if (this.WebviewBooking.IsVisible)
                    {
                        var data = await this.WebviewBooking.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if (!string.IsNullOrEmpty(data))
                        {
                            int value = 0;
                            if (int.TryParse(data, out value))
                            {
                                if (value > 2)
                                {
                                    // The booking view uses a different in-page back function name
                                    // from the monitoring and check-in/out views.
                                    await this.WebviewBooking.EvaluateJavascript("javascript: AHMGAATM001_fwm_formBack(); ");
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

                    if (this.WebviewCheckInOut.IsVisible)
                    {
                        // Uses the same breadcrumb check and back function as the monitoring view.
                        var data = await this.WebviewCheckInOut.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                        if (!string.IsNullOrEmpty(data))
                        {
                            int value = 0;
                            if (int.TryParse(data, out value))
                            {
                                if (value > 2)
                                {
                                    await this.WebviewCheckInOut.EvaluateJavascript("javascript: _fwm_formBack();");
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

            // Marks monitoring as the current tab and flags loading before the first load. Each
            // tab switch below rewrites both tags the same way.
            GlobalVariable.TAG_FROM_PAGE = "IPKD_Monitoring";
            GlobalVariable.TAG_LOADING = true;
            this.LoadMonitoring();
            // Gestures are attached after the initial monitoring load has been started.
            this.LoadContent();
        }

        public void LoadContent()
        {
            // Each tab gets one recognizer, attached to both its content view and its image, so a
            // single tap on either one switches tabs.
            var gestureMonitoring = new TapGestureRecognizer()
            {
                NumberOfTapsRequired = 1,
            };

            gestureMonitoring.Tapped += (sender, e) =>
            {
                // Tapping the tab that is already visible does nothing, which avoids a reload and
                // a duplicate activity log.
                if (!this.WebviewMonitoring.IsVisible)
                {
                    GlobalVariable.TAG_FROM_PAGE = "IPKD_Monitoring";
                    GlobalVariable.TAG_LOADING = true;
                    this.WebviewBooking.IsVisible = false;
                    this.FrameBooking.IsVisible = false;
                    this.WebviewCheckInOut.IsVisible = false;
                    this.FrameCheckInOut.IsVisible = false;
                    this.WebviewMonitoring.IsVisible = true;
                    this.FrameMonitoring.IsVisible = true;
                    // Only the selected tab's frame is shown and coloured. The frames of the other
                    // tabs are hidden rather than recoloured.
                    this.FrameMonitoring.BackgroundColor = Color.FromHex("#ec0510");
                    this.LoadMonitoring();
                }
            };
            this.ContentViewMonitoring.GestureRecognizers.Add(gestureMonitoring);
            this.ImageViewMonitoring.GestureRecognizers.Add(gestureMonitoring);

            var gestureBooking = new TapGestureRecognizer()
            {
                NumberOfTapsRequired = 1,
            };
            gestureBooking.Tapped += (sender, e) =>
            {
                if (!this.WebviewBooking.IsVisible)
                {
                    GlobalVariable.TAG_FROM_PAGE = "IPKD_Booking";
                    GlobalVariable.TAG_LOADING = true;
                    this.WebviewMonitoring.IsVisible = false;
                    this.WebviewCheckInOut.IsVisible = false;
                    this.FrameCheckInOut.IsVisible = false;
                    this.WebviewBooking.IsVisible = true;
                    this.FrameBooking.IsVisible = true;
                    this.FrameBooking.BackgroundColor = Color.FromHex("#ec0510");
                    // Hiding the monitoring frame last has the same result as hiding it first,
                    // because every change happens in this one handler before LoadBooking runs.
                    this.FrameMonitoring.IsVisible = false;
                    this.LoadBooking();
                }
            };
            this.ContentViewBooking.GestureRecognizers.Add(gestureBooking);
            this.ImageViewBooking.GestureRecognizers.Add(gestureBooking);

            var gestureCheckInOut = new TapGestureRecognizer()
            {
                NumberOfTapsRequired = 1,
            };
            gestureCheckInOut.Tapped += (sender, e) =>
            {
                if (!this.WebviewCheckInOut.IsVisible)
                {
                    GlobalVariable.TAG_FROM_PAGE = "IPKD_CheckInOut";
                    GlobalVariable.TAG_LOADING = true;
                    this.WebviewMonitoring.IsVisible = false;
                    this.FrameMonitoring.IsVisible = false;
                    this.WebviewBooking.IsVisible = false;
                    this.FrameBooking.IsVisible = false;
                    this.WebviewCheckInOut.IsVisible = true;
                    this.FrameCheckInOut.IsVisible = true;
                    this.FrameCheckInOut.BackgroundColor = Color.FromHex("#ec0510");
                    this.LoadCheckInOut();
                }
            };
            this.ContentViewCheckInOut.GestureRecognizers.Add(gestureCheckInOut);
            this.ImageViewCheckInOut.GestureRecognizers.Add(gestureCheckInOut);
        }

        /// <summary>
        /// Loads the monitoring view only when a connection is reported. Otherwise the current page
        /// stays in the web view and a toast is shown.
        /// </summary>
        public void LoadMonitoring()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The activity is logged before the source changes, so it is recorded even if
                    // the page later fails to load.
                    LogHelper.AddLogActivities("Lihat", null, "IPKD_Monitoring");
                    this.WebviewMonitoring.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMGAATM001:1,";

                }
                else
                {
                    // When offline the Source is left unchanged, so the web view keeps whatever it
                    // showed before.
                    DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
                }
                
            }
            catch (Exception ex)
            {
                // Any exception from the connectivity check, the logging or the URL building is
                // shown as a toast instead of being passed to the caller.
                DependencyService.Get<IToastHelper>().Show(ex.Message);
            }
        }

        /// <summary>
        /// Follows the same connectivity check, logging and toast handling as LoadMonitoring, with
        /// its own log tag. The URL it builds is the same one used for monitoring.
        /// </summary>
        public void LoadBooking()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "IPKD_Booking");
                    this.WebviewBooking.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMGAATM001:1,";
                    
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
        /// Follows the same pattern for the check-in/out view, logged under its own tag. It sets
        /// the same portal URL on its own web view.
        /// </summary>
        public void LoadCheckInOut()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    LogHelper.AddLogActivities("Lihat", null, "IPKD_CheckInOut");
                    this.WebviewCheckInOut.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMGAATM001:1,";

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
