/*
 * Shows the portal's help page in a web view, with a back action that steps back through the
 * page's breadcrumb trail before leaving this page. The constructor installs that back action when
 * overriding is enabled and chooses what is visible: on iOS the web view, elsewhere a tappable
 * label. It then records the page tag, starts loading, and wires the label so each tap loads
 * again.
 */
using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.CustomControls;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using HtmlAgilityPack;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FormHelp : CustomContentPage
	{
		public FormHelp()
		{
			InitializeComponent();

			if(EnableBackButtonOverride)
			{
				CustomBackButtonAction = async () =>
				{
                    // Asks the loaded page how many entries its first breadcrumb list holds; an
                    // empty or null result means the page gave no answer.
                    var result = await WebViewBantuan.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                    if (!string.IsNullOrEmpty(result)) {
                        int childCount = 0;
                        // With more than two entries the web page goes back one step itself, e.g.
                        // 3 entries runs the page's back function, while 2 or a non-numeric result
                        // leaves this page.
                        if (int.TryParse(result, out childCount) && childCount > 2) {
                            await WebViewBantuan.EvaluateJavascript("javascript: _fwm_formBack();");
                        } else {
                            await this.Navigation.PopAsync(true);
                        }
                    } else {
                        await this.Navigation.PopAsync(true);
                    }
				};
			}

			if (Device.RuntimePlatform == Device.iOS)
			{
				WebViewBantuan.IsVisible = true;
				LabelTappedBantuan.IsVisible = false;
			}
			else
			{
				WebViewBantuan.IsVisible = false;
				LabelTappedBantuan.IsVisible = true;
			}

			GlobalVariable.TAG_FROM_PAGE = "Bantuan";
			// Not awaited, so the constructor finishes first; errors are shown as a toast by the
			// method's own catch.
			LoadDataFAQAsync();
			TappedBantuan();
		}

		public async Task LoadDataFAQAsync()
		{
			try
			{
                // When offline no source is set, so the web view keeps whatever it showed before.
                if (CrossConnectivity.Current.IsConnected)
				{
					LogHelper.AddLogActivities("Lihat", null, "Bantuan");

					// The user's access token travels in the query string.
					WebViewBantuan.Source = WebServiceUrls.PortalUrl + "handlers/Help.ashx?formid=Home&token=" + Settings.AccessTokenUser;
				}
				else
				{
					DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
				}
			}
			catch (Exception e)
			{
			 	DependencyService.Get<IToastHelper>().Show(e.Message);
			}
		}

        private void TappedBantuan() {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += (s, e) => {
                // Each tap sets the source again, which reloads the help page.
                LoadDataFAQAsync();
            };

            LabelTappedBantuan.GestureRecognizers.Add(tapGestureRecognizer);
        }
	}
}
