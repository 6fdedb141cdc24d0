namespace RenvaLix.Forms {
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class FormRequestBPKB : RenvaLix.CustomControls.CustomContentPage {
		public FormRequestBPKB() {
			InitializeComponent();
			if (EnableBackButtonOverride) {
				CustomBackButtonAction = async () => {
					// The breadcrumb length decides the back action; a missing or unparsable value
					// falls through to popping the page.
					string length = await WebviewRequestBPKB.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
					int count = 0;
					if (!string.IsNullOrEmpty(length) && int.TryParse(length, out count) && count > 2) {
						await WebviewRequestBPKB.EvaluateJavascript("javascript: _fwm_formBack();");
					} else {
						await Navigation.PopAsync(true);
					}
				};
			}
			// Tags are set before loading, so other code sees this page even when the load stops
			// offline.
			RenvaLix.Entities.GlobalVariable.TAG_FROM_PAGE = "RequestBPKB";
			RenvaLix.Entities.GlobalVariable.TAG_LOADING = true;
			LoadRequestBPKB();
		}

		public void LoadRequestBPKB() {
			try {
				if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected) {
					RenvaLix.Bussines.LogHelper.AddLogActivities("Lihat", null, "RequestBPKB");
					// Unlike the other forms, this URL has no "&" before the fragment marker.
					WebviewRequestBPKB.Source = RenvaLix.Constants.WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + RenvaLix.Helpers.Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRESS022:1,";
				} else {
					Xamarin.Forms.DependencyService.Get<RenvaLix.Interfaces.IToastHelper>().Show("Anda tidak terhubung dengan internet");
				}
			} catch (System.Exception ex) {
				Xamarin.Forms.DependencyService.Get<RenvaLix.Interfaces.IToastHelper>().Show(ex.Message);
			}
		}
	}
}
