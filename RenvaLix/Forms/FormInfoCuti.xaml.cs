/*
 * Shows the portal's leave-stock form in a web view under a visible navigation bar. It uses the
 * same back action as the help page: when the page's breadcrumb trail has more than two entries,
 * back steps within the page, otherwise it leaves this page. The constructor sets the global page
 * tag and loading flag, then loads the form.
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
    public partial class FormInfoCuti : CustomContentPage
	{
        public FormInfoCuti()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            if (EnableBackButtonOverride) {
                CustomBackButtonAction = async () =>
                {
                    // The script's string result is parsed as the breadcrumb count; a non-numeric
                    // result leaves the page.
                    var result = await WebviewStokCuti.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
                    if (!string.IsNullOrEmpty(result)) {
                        int childCount = 0;
                        if (int.TryParse(result, out childCount) && childCount > 2) {
                            await WebviewStokCuti.EvaluateJavascript("javascript: _fwm_formBack();");
                        } else {
                            await this.Navigation.PopAsync(true);
                        }
                    } else {
                        await this.Navigation.PopAsync(true);
                    }
                };
            }

			GlobalVariable.TAG_FROM_PAGE = "StokCuti";
			// Set to true here; nothing in this file sets it back.
			GlobalVariable.TAG_LOADING = true;

			LoadDataStokCuti();
        }

		public void LoadDataStokCuti()
		{
			try
			{
				// When offline only a toast appears and no source is set.
				if (CrossConnectivity.Current.IsConnected)
				{
					LogHelper.AddLogActivities("Lihat", null, "Stok Cuti");

					// The fragment after '#' is passed unchanged to the portal page together with
					// the token and query flags.
					WebviewStokCuti.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRNTM072:1,";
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
    }
}
