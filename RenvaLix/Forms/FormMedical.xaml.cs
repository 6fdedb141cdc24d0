/*
 * Shows a portal form inside a web view, signed in with the user's access token and loaded as soon
 * as the page is built. The back button first checks the web page's breadcrumb trail. If the trail
 * has more than two entries, it steps back inside the form; otherwise it leaves the page.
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
	public partial class FormMedical : CustomContentPage {
		public FormMedical() {
			InitializeComponent();
			if (EnableBackButtonOverride) {
				CustomBackButtonAction = async () => {
					// The script returns, as text, the child count of the first child of the first
					// 'breadcrumbs' element.
					string length = await WebviewMedical.EvaluateJavascript("javascript: function getLength(){return document.getElementsByClassName('breadcrumbs')[0].children[0].children.length;} getLength();");
					int count = 0;
					// "3" parses to 3, which is more than 2, so the form goes back one step; "2",
					// empty or non-numeric results pop the page.
					if (!string.IsNullOrEmpty(length) && int.TryParse(length, out count) && count > 2) {
						await WebviewMedical.EvaluateJavascript("javascript: _fwm_formBack();");
					} else {
						await Navigation.PopAsync(true);
					}
				};
			}
			LoadMedical();
		}

		public void LoadMedical() {
			try {
				if (CrossConnectivity.Current.IsConnected) {
					LogHelper.AddLogActivities("Lihat", null, "Pengobatan");
					GlobalVariable.TAG_FROM_PAGE = "Medical";
					// The page is loaded only when connected; otherwise, or if a step throws, a
					// toast shows the message.
					WebviewMedical.Source = WebServiceUrls.PortalUrl + "DefaultMobile.aspx?token=" + Settings.AccessTokenUser + "&loadforms=1&appheader=0&#AHMHRESS006:1,";
				} else {
					DependencyService.Get<IToastHelper>().Show("Anda tidak terhubung dengan internet");
				}
			} catch (Exception ex) {
				DependencyService.Get<IToastHelper>().Show(ex.Message);
			}
		}
	}
}
