/*
 * Offers a fixed list of five attendance entries and opens the matching page when one is tapped.
 * The menu labels double as the keys that choose the page.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FormMenuAttendence : ContentPage {
		public FormMenuAttendence() {
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, true);
			SetListMenu();
		}

		/// <summary>
		/// The order of the Add calls is the order shown in the list.
		/// </summary>
		public void SetListMenu() {
			var menu = new ObservableCollection<string>();
			menu.Add("Laporan Kehadiran");
			menu.Add("Info Cuti");
			menu.Add("Pengajuan Ketidakhadiran");
			menu.Add("Pengumpulan Lampiran");
			menu.Add("Realisasi Ketidakhadiran");
			ListViewMenuAttendence.ItemsSource = menu;
		}

		private async void ListViewMenuAttendence_ItemTapped(object sender, ItemTappedEventArgs e) {
			// Cases must match the literals added in SetListMenu exactly; a label changed in only
			// one place taps to nothing, because there is no default case.
			string item = e.Item.ToString();
			switch (item) {
				case "Laporan Kehadiran":
					// Each case clears the highlighted row before pushing the next page, so it is
					// not left selected on return.
					ListViewMenuAttendence.SelectedItem = null;
					await Navigation.PushAsync(new FormAttendance());
					break;
				case "Info Cuti":
					ListViewMenuAttendence.SelectedItem = null;
					await Navigation.PushAsync(new FormInfoCuti());
					break;
				case "Pengajuan Ketidakhadiran":
					ListViewMenuAttendence.SelectedItem = null;
					await Navigation.PushAsync(new FormRequestCuti());
					break;
				case "Pengumpulan Lampiran":
					ListViewMenuAttendence.SelectedItem = null;
					await Navigation.PushAsync(new FormAttachmentSubmission());
					break;
				case "Realisasi Ketidakhadiran":
					ListViewMenuAttendence.SelectedItem = null;
					await Navigation.PushAsync(new FormUnattendanceRealizaation());
					break;
			}
		}
	}
}
