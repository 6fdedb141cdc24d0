/*
 * Shows a portal monitoring form in a web view, using the user's access token. Before loading, it
 * sets the shared global page tag and loading flag. The back button steps back within the web form
 * while its breadcrumb trail has more than two entries, and otherwise pops the page.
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

namespace RenvaLix.Forms {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FormMonitoringFRP : CustomContentPage {
		public FormMonitoringFRP() {
			InitializeComponent();
			if (EnableBackButtonOverride) {
				CustomBackButtonAction = async () => {
					// The script returns the child count of the first child of the first
					// 'breadcrumbs' element as text.
					string length = await WebViewMonitoringFRP.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
					int count = 0;
					// For example, "4" gives 4, more than 2, so _fwm_formBack runs; "1" or empty
					// text pops the page instead.
					if (!string.IsNullOrEmpty(length) && int.TryParse(length, out count) && count > 2) {
						await WebViewMonitoringFRP.EvaluateJavascript("javascript: _fwm_formBack();");
					} else {
						await Navigation.PopAsync(true);
					}
				};
			}
			// The global tags are set before loading, and TAG_FROM_PAGE is written again in
			// LoadMonitoringFRP with the same value.
			GlobalVariable.TAG_FROM_PAGE = "MonitoringFRP";
			GlobalVariable.TAG_LOADING = true;
			LoadMonitoringFRP();
		}

		public void LoadMonitoringFRP() {
			try {
				// With no connection a toast is shown and no source is set; any exception is also
				// turned into a toast.
				if (CrossConnectivity.Current.IsConnected) {
					LogHelper.AddLogActivities("Lihat", null, "MonitoringFRP");
					GlobalVariable.TAG_FROM_PAGE = "MonitoringFRP";
					WebViewMonitoringFRP.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0&#AHMITHSR009:1,";
				} else {
					DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
				}
			} catch (Exception ex) {
				DependencyService.Get<IToastHelper>().Show(ex.Message);
			}
		}
	}
}
