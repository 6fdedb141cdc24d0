namespace RenvaLix.Forms {
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class FormMonitoringFRP : RenvaLix.CustomControls.CustomContentPage {
		public FormMonitoringFRP() {
			InitializeComponent();
			if (EnableBackButtonOverride) {
				CustomBackButtonAction = async () => {
					// Same breadcrumb check as the other portal forms: a count above two steps
					// back within the form, anything else pops the page.
					string length = await WebViewMonitoringFRP.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
					int count = 0;
					if (!string.IsNullOrEmpty(length) && int.TryParse(length, out count) && count > 2) {
						await WebViewMonitoringFRP.EvaluateJavascript("javascript: _fwm_formBack();");
					} else {
						await Navigation.PopAsync(true);
					}
				};
			}
			// These flags are set before loading and again on success, so they hold even when
			// offline.
			RenvaLix.Entities.GlobalVariable.TAG_FROM_PAGE = "MonitoringFRP";
			RenvaLix.Entities.GlobalVariable.TAG_LOADING = true;
			LoadMonitoringFRP();
		}

		public void LoadMonitoringFRP() {
			try {
				// The visit is logged only when connected, before the portal form is requested
				// with the user's token.
				if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected) {
					RenvaLix.Bussines.LogHelper.AddLogActivities("Lihat", null, "MonitoringFRP");
					RenvaLix.Entities.GlobalVariable.TAG_FROM_PAGE = "MonitoringFRP";
					WebViewMonitoringFRP.Source = RenvaLix.Constants.WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + RenvaLix.Helpers.Settings.AccessTokenUser + "&loadforms=1&appheader=0&#AHMITHSR009:1,";
				} else {
					Xamarin.Forms.DependencyService.Get<RenvaLix.Interfaces.IToastHelper>().Show("Anda tidak terhubung dengan internet");
				}
			} catch (System.Exception ex) {
				Xamarin.Forms.DependencyService.Get<RenvaLix.Interfaces.IToastHelper>().Show(ex.Message);
			}
		}
	}
}
