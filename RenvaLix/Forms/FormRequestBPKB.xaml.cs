/*
 * Opens a portal request form in a web view, authenticated by the user's access token, and sets
 * the shared page tag and loading flag first. Back presses either move back inside the form, when
 * its breadcrumb trail has more than two entries, or pop the page.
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
	public partial class FormRequestBPKB : CustomContentPage {
		public FormRequestBPKB() {
			InitializeComponent();
			if (EnableBackButtonOverride) {
				CustomBackButtonAction = async () => {
					// The script reads how many children the first child of the first
					// 'breadcrumbs' element has.
					string length = await WebviewRequestBPKB.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
					int count = 0;
					// If the result is empty, does not parse, or is 2 or less, control goes to
					// PopAsync.
					if (!string.IsNullOrEmpty(length) && int.TryParse(length, out count) && count > 2) {
						await WebviewRequestBPKB.EvaluateJavascript("javascript: _fwm_formBack();");
					} else {
						await Navigation.PopAsync(true);
					}
				};
			}
			// Unlike the other loaders, this page sets TAG_FROM_PAGE only here and not again in
			// LoadRequestBPKB.
			GlobalVariable.TAG_FROM_PAGE = "RequestBPKB";
			GlobalVariable.TAG_LOADING = true;
			LoadRequestBPKB();
		}

		public void LoadRequestBPKB() {
			try {
				// Only when connected is the activity logged and the source assigned; otherwise a
				// toast appears, and exceptions are shown the same way.
				if (CrossConnectivity.Current.IsConnected) {
					LogHelper.AddLogActivities("Lihat", null, "RequestBPKB");
					WebviewRequestBPKB.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0#AHMHRESS022:1,";
				} else {
					DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
				}
			} catch (Exception ex) {
				DependencyService.Get<IToastHelper>().Show(ex.Message);
			}
		}
	}
}
