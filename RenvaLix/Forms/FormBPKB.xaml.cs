/*
 * Shows two portal web forms in two WebViews on one page, with tappable tab controls that switch
 * between them so that only one WebView and its frame is visible at a time. The constructor loads
 * the request form first. The other form loads only when its tab is tapped. When back-button
 * override is enabled, the back action reads the breadcrumb depth of the visible form's page. It
 * then either steps back inside the web form or pops this page. Each load checks connectivity,
 * logs the activity and builds the portal URL from the user's access token.
 */
using System;
using Xamarin.Forms;
using RenvaLix.CustomControls;
using RenvaLix.Constants;
using RenvaLix.Bussines;
using RenvaLix.Interfaces;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using Plugin.Connectivity;

namespace RenvaLix.Forms
{
    public partial class FormBPKB : CustomContentPage
    {

        public FormBPKB()
        {
            // Must run before anything else here, because it creates the named WebViews, frames
            // and images that the rest of the constructor and LoadContent use.
            InitializeComponent();

            if (EnableBackButtonOverride == true)
            {
                // Each block below checks its own WebView's IsVisible. Because the tap handlers
                // keep exactly one of them visible, only the block for the shown form acts.
                this.CustomBackButtonAction = async () =>
                {
                    if (WebviewRequestBPKB.IsVisible == true)
                    {
                        // The script returns the child count of the first child of the first
                        // breadcrumbs element. It comes back as a string, so it is parsed before
                        // use.
                        var result = await WebviewRequestBPKB.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");

                        if (!string.IsNullOrEmpty(result))
                        {
                            var breadCrumbLength = 0;
                            if (Int32.TryParse(result, out breadCrumbLength))
                            {
                                // For example, a result of "3" parses to 3, which is greater than
                                // 2, so the page's own _fwm_formBack goes back one step inside the
                                // form. A result of "2" pops this page instead. Empty or
                                // non-numeric results also pop the page.
                                if (breadCrumbLength > 2)
                                {
                                    await WebviewRequestBPKB.EvaluateJavascript("javascript: _fwm_formBack();");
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

                    if (WebviewViewBPKB.IsVisible == true)
                    {
                        // Same breadcrumb test as for the request form, run against the view
                        // WebView.
                        var result = await WebviewViewBPKB.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");

                        if (!string.IsNullOrEmpty(result))
                        {
                            var breadCrumbLength = 0;
                            if (Int32.TryParse(result, out breadCrumbLength))
                            {
                                if (breadCrumbLength > 2)
                                {
                                    await WebviewViewBPKB.EvaluateJavascript("javascript: _fwm_formBack();");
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

            // These shared flags are set to the same values the request tab handler sets, so the
            // first load looks like a tap on that tab.
            GlobalVariable.TAG_FROM_PAGE = "RequestBPKB";
            GlobalVariable.TAG_LOADING = true;

            LoadRequestBPKB();
            LoadContent();
        }

        public void LoadContent()
        {
            // One recognizer is added to both the content view and the image, so tapping either
            // one triggers the switch.
            var tapGestureRecognizerRequestBPKB = new TapGestureRecognizer();
            tapGestureRecognizerRequestBPKB.NumberOfTapsRequired = 1;
            tapGestureRecognizerRequestBPKB.Tapped += (sender, e) =>
            {
                // Tapping the tab that is already active does nothing, so the current form is not
                // reloaded.
                if (WebviewRequestBPKB.IsVisible == false)
                {
                    GlobalVariable.TAG_FROM_PAGE = "RequestBPKB";
                    GlobalVariable.TAG_LOADING = true;

                    // Visibility is swapped as a pair, which the back action depends on to pick
                    // the WebView it queries.
                    WebviewRequestBPKB.IsVisible = true;
                    WebviewViewBPKB.IsVisible = false;

                    FrameRequestBPKB.IsVisible = true;
                    FrameViewBPKB.IsVisible = false;

                    FrameRequestBPKB.BackgroundColor = Color.FromHex("#ec0510");

                    // Source is assigned again on every switch, so returning to this tab reloads
                    // the form from its start.
                    LoadRequestBPKB();
                }
            };

            ContentViewRequestBPKB.GestureRecognizers.Add(tapGestureRecognizerRequestBPKB);
            ImageViewRequestBPKB.GestureRecognizers.Add(tapGestureRecognizerRequestBPKB);

            var tapGestureRecognizerViewBPKB = new TapGestureRecognizer();
            tapGestureRecognizerViewBPKB.NumberOfTapsRequired = 1;
            tapGestureRecognizerViewBPKB.Tapped += (sender, e) =>
            {
                if (WebviewViewBPKB.IsVisible == false)
                {
                    // Sets the flag to ViewBPKB before loading, the counterpart of the RequestBPKB
                    // value used by the other tab.
                    GlobalVariable.TAG_FROM_PAGE = "ViewBPKB";
                    GlobalVariable.TAG_LOADING = true;

                    WebviewViewBPKB.IsVisible = true;
                    WebviewRequestBPKB.IsVisible = false;

                    FrameRequestBPKB.IsVisible = false;
                    FrameViewBPKB.IsVisible = true;

                    FrameViewBPKB.BackgroundColor = Color.FromHex("#ec0510");

                    LoadViewBPKB();
                }
            };

            ContentViewBPKB.GestureRecognizers.Add(tapGestureRecognizerViewBPKB);
            ImageViewBPKB.GestureRecognizers.Add(tapGestureRecognizerViewBPKB);
        }

        public void LoadRequestBPKB()
        {
            try
            {
                // When offline, Source is left untouched, so the WebView keeps whatever it showed
                // before and only a toast message appears.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    LogHelper.AddLogActivities("Lihat", null, "RequestBPKB");

                    // The URL is PortalUrl plus DefaultMobile.aspx, the token and fixed query
                    // flags, then a fragment. Only the fragment differs from the one used in
                    // LoadViewBPKB.
                    WebviewRequestBPKB.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRESS022:1,";
                }
                else
                {
                    DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while logging or setting the source is shown as a toast and
                // not rethrown, so the page stays open.
                DependencyService.Get<IToastHelper>().Show(ex.Message);
            }
        }

        public void LoadViewBPKB()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    LogHelper.AddLogActivities("Lihat", null, "ViewBPKB");

                    // Built the same way as the request URL, with its own fragment selecting the
                    // view form.
                    WebviewViewBPKB.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRESS023:1,";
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
