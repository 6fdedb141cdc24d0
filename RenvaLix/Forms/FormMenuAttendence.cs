namespace RenvaLix.Forms {
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class FormMenuAttendence : Xamarin.Forms.ContentPage {
		/// <summary>
		/// Lists attendance, leave and absence screens; each tapped item pushes its own page.
		/// </summary>
		public FormMenuAttendence() {
			InitializeComponent();
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
			SetListMenu();
		}

		/// <summary>
		/// The menu texts double as switch keys in the tap handler, so a change to one must match
		/// there.
		/// </summary>
		public void SetListMenu() {
			var menu = new System.Collections.ObjectModel.ObservableCollection<string>();
			menu.Add("Laporan Kehadiran");
			menu.Add("Info Cuti");
			menu.Add("Pengajuan Ketidakhadiran");
			menu.Add("Pengumpulan Lampiran");
			menu.Add("Realisasi Ketidakhadiran");
			ListViewMenuAttendence.ItemsSource = menu;
		}

		private async void ListViewMenuAttendence_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e) {
			string item = e.Item.ToString();
			switch (item) {
				case "Laporan Kehadiran":
					// Clearing the selection lets the same row be tapped again after returning.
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
