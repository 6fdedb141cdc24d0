/*
 * Builds the home screen of a signed-in user: a grid of feature tiles, a pop-up toolbar menu, a
 * profile picture, a greeting name and a header image that changes on a timer. The constructor
 * fills the tiles and toolbar, then starts the picture load and the name lookup without waiting
 * for them, so both finish later and write to the labels on their own. Tapping a tile or toolbar
 * entry sets shared GlobalVariable flags and pushes the matching page. Picking or taking a photo
 * uploads it as base64 and then reloads the picture from the server. Logging out clears the stored
 * session settings and replaces this page with the login page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.Entities;
using RenvaLix.Interfaces;
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using Helpers = RenvaLix.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;

namespace RenvaLix
{
	public partial class FormHomeMenu : ContentPage
	{
		/// <summary>
		/// Tiles shown in the grid; OnAppearing looks up the "Berita" tile here to set its unread
		/// badge, so SetMenu must run first.
		/// </summary>
		ObservableCollection<ItemMenu> listOfMenu;

		public FormHomeMenu()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			LabelUsername.Text = Helpers.Settings.Username.Split('\\').Last();
			LabelNRP.Text = Helpers.Settings.NRP;
			// SetMenu runs in the constructor so listOfMenu exists before OnAppearing reads it.
			SetMenu();
			SetToolbarMenu();
			// GetImageProfile and GetUserInformation are async void and are not awaited; when
			// offline, each one shows its own alert.
			GetImageProfile();
			GetUserInformation();
			ChangeBackgroundHeader();
		}

		/// <summary>
		/// Loads the profile picture from the server as a base64 string, stores that string in
		/// Settings, and decodes it into the header image.
		/// </summary>
		public async void GetImageProfile()
		{
			if (CrossConnectivity.Current.IsConnected)
			{
		    	DependencyService.Get<IProgressDialogHelper>().Show("Sedang memuat...");
				try
				{
					// A null reply leaves both the stored string and the image unchanged.
					AccountHelper.ResponseUploadPicture photoProfile = await AccountHelper.GetPictureProfile(Helpers.Settings.Username);
					if (photoProfile != null)
					{
						string imageString = photoProfile.message;
						Helpers.Settings.UrlImageProfile = imageString;

						var streamImage = GlobalHelper.StreamFromBase64String(imageString);

						ImageFotoProfile.Source = ImageSource.FromStream(() => streamImage);
					}
				}
				catch (Exception ex)
				{
					// A picture that cannot be decoded keeps the one shown.
					DependencyService.Get<IToastHelper>().Show("Terjadi kesalahan pada saat memuat foto profil");
				}
				// The dialog is hidden after the try/catch, so it closes whether or not the load
				// or decode failed.
				DependencyService.Get<IProgressDialogHelper>().Hide();
			}else
				await DisplayAlert("Perhatian", "Tidak dapat terhubung dengan jaringan internet", "OK");
		}

		/// <summary>
		/// Cycles six header images, one every 10 seconds; the first change comes only after the
		/// first 10 seconds.
		/// </summary>
		public void ChangeBackgroundHeader()
		{
			List<string> listOfImage = new List<string>();
			listOfImage.Add("bg1.jpeg");
			listOfImage.Add("bg2.jpg");
			listOfImage.Add("bg3.jpg");
			listOfImage.Add("bg4.jpg");
			listOfImage.Add("bg5.jpg");
			listOfImage.Add("bg6.jpg");
			var indexPhoto = 0;
			Device.StartTimer(TimeSpan.FromSeconds(10), () =>
            {
				ImageBackgroundHeader.Source = listOfImage[indexPhoto];
				indexPhoto++;
				// Wraps the index: after bg6.jpg at index 5 it becomes 6, which is greater than
				// Count - 1 = 5, so it resets to 0.
				if(indexPhoto > listOfImage.Count - 1) indexPhoto = 0;
	            // The timer repeats while the page is in the navigation stack and stops once it
	            // is removed (log out).
	            return Parent != null;
	        });
		}

		/// <summary>
		/// Fills the pop-up toolbar list; ListViewMenuToolbar_ItemTapped matches these exact
		/// strings.
		/// </summary>
		public void SetToolbarMenu()
		{	
			var MyListViewSource = new ObservableCollection<string>();
			MyListViewSource.Add("Profil");
			MyListViewSource.Add("Bantuan");
			MyListViewSource.Add("Tentang");
			MyListViewSource.Add("Keluar");
			ListViewMenuToolbar.ItemsSource = MyListViewSource;
		}

		/// <summary>
		/// Each title here must match a case in FlowListViewMenu_FlowItemTapped, which dispatches
		/// on the title text; any other title reaches the default toast.
		/// </summary>
		public void SetMenu()
		{
			listOfMenu = new ObservableCollection<ItemMenu>();
			listOfMenu.Add(new ItemMenu("Data Personal" , "menuaboutme.png"));
			listOfMenu.Add(new ItemMenu("Persetujuan", "menu_pengumuman.png"));
			listOfMenu.Add(new ItemMenu("Kehadiran" , "menu_task_mgmt.png"));
			listOfMenu.Add(new ItemMenu("Berita" , "menu_info.png"));
			listOfMenu.Add(new ItemMenu("E-Pay Slip" , "payslip.png"));
			listOfMenu.Add(new ItemMenu("Pengobatan" , "medical.png"));
			listOfMenu.Add(new ItemMenu("Peminjaman BPKB", "car.png"));
			listOfMenu.Add(new ItemMenu("Transportasi", "iccar.png"));
			FlowListViewMenu.FlowItemsSource = listOfMenu;
		} 

		/// <summary>
		/// Fills the name label from the employee-info service, but only while Settings.Fullname is
		/// empty.
		/// </summary>
		protected async void GetUserInformation()
	    {
	        try
	        {		
					if (CrossConnectivity.Current.IsConnected)
				    {
						// The token request is awaited before the post so the cookie container
						// used below holds the session it sets up.
						await LoginHelper.GetTokenUser();

						if (string.IsNullOrEmpty(Helpers.Settings.Fullname))
						{

							FormUrlEncodedContent formContent =
								new FormUrlEncodedContent(new[]
										{
											new KeyValuePair<string, string>("username", Helpers.Settings.Username)
										});

							// Shares App.GlobalCookieContainer so the login cookies are sent; with
							// redirects off, a redirect reply is not followed, its status is not
							// OK and the label stays as it was.
							using var httpClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = App.GlobalCookieContainer });
							var sUrl = new Uri(WebServiceUrls.WebServiceUrlGetApprovedEmployeeInfo);

							using HttpResponseMessage response = await httpClient.PostAsync(sUrl, formContent);

							if (response.StatusCode == System.Net.HttpStatusCode.OK)
							{

								var result = await response.Content.ReadAsStringAsync();

								if (!string.IsNullOrEmpty(result))
								{
									try
									{
										// If the JSON lacks data.informasiUmum.vnama, the binder
										// exception is caught and the earlier label text stays.
										dynamic dynObj = JsonConvert.DeserializeObject(result);
										LabelUsername.Text = dynObj.data.informasiUmum.vnama;

									}
									catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
									{ }
								}

							}

						}
					}else
						await DisplayAlert("Perhatian", "Tidak dapat terhubung dengan jaringan internet", "OK");
	        }
	        catch (Exception ex)
	        {
				// Any other failure, including an error from the token request or the post, shows
				// the same connection alert.
				await DisplayAlert("Perhatian", "Tidak dapat terhubung dengan jaringan internet", "OK");
	        }
	    }

	    /// <summary>
	    /// Runs each time the page shows again, so returning from the news page refreshes the
	    /// unread count on the "Berita" tile.
	    /// </summary>
	    protected override void OnAppearing()
	    {
			int notifikasi = NotifikasiHelper.NumberOfUnReadNotification();
			// SingleOrDefault would throw if two tiles shared this title; SetMenu adds it once.
			ItemMenu menuNotification = listOfMenu.Where(x => x.Title == "Berita").SingleOrDefault();
			if (menuNotification != null)
				menuNotification.NotificationBadgeValue = notifikasi;
	    }

		/// <summary>
		/// Runs only when online; it clears the stored credentials and session cookies, deletes the
		/// local inbox and swaps this page for the login page.
		/// </summary>
		private async Task Logout()
		{
			try
			{
				if (CrossConnectivity.Current.IsConnected)
				{
					DependencyService.Get<IProgressDialogHelper>().Show("Silakan tunggu...");

					//setting helper Settings
					Helpers.Settings.TOTPSecretCode = string.Empty;
					Helpers.Settings.Username = string.Empty;
					Helpers.Settings.NRP = string.Empty;
					Helpers.Settings.FedAuth = string.Empty;
					Helpers.Settings.FedAuth1 = string.Empty;
					Helpers.Settings.MSISSignOut = string.Empty;
					Helpers.Settings.MSISAuthenticated = string.Empty;
					Helpers.Settings.MSISLoopDetection = string.Empty;
					Helpers.Settings.ServerDateTime = string.Empty;
					Helpers.Settings.Login = false;

					await Task.Delay(500);

					NotifikasiHelper.DeleteAllInbox();

					DependencyService.Get<IProgressDialogHelper>().Hide ();

					// The login page is pushed before this page is removed so the stack is never
					// empty; removing the page also clears Parent, which ends the header timer.
					await Navigation.PushAsync (new Forms.FormLogin(true));
					Navigation.RemovePage (this);

				}
				else
					await DisplayAlert("Perhatian", "Tidak dapat terhubung dengan jaringan internet", "OK");
			}
			catch (Exception ex)
			{
				await DisplayAlert("Perhatian", "Tidak dapat terhubung dengan jaringan internet", "OK");
			}	
		}

		/// <summary>
		/// Hides the toolbar pop-up, then opens the page that matches the tapped tile's title.
		/// </summary>
		async void FlowListViewMenu_FlowItemTapped(object sender, ItemTappedEventArgs e)
		{
			FrameMenuToolbar.IsVisible = false;
			string menuSelected = ((ItemMenu)e.Item).Title;
			switch (menuSelected)
			{
				case "Data Personal":
					var newPage = new Forms.FormMasterData();
		            // For each page the navigation bar is hidden while the push runs and turned on
		            // once the page is on the stack.
		            NavigationPage.SetHasNavigationBar(newPage, false);
					await Navigation.PushAsync(newPage);
		            NavigationPage.SetHasNavigationBar(newPage, true);
					break;

				case "Persetujuan":
					// The GlobalVariable flags are set before the page is built, so they already
					// hold these values when the new page starts.
					GlobalVariable.TAG_FROM_PAGE = "ApproveInbox";
					var newPageApproveInbox = new Forms.FormApprovalInbox();
		            NavigationPage.SetHasNavigationBar(newPageApproveInbox, false);
					await Navigation.PushAsync(newPageApproveInbox);
		            NavigationPage.SetHasNavigationBar(newPageApproveInbox, true);
					break;

				case "Kehadiran":
					GlobalVariable.TAG_FROM_PAGE = "TimeManagement";
					GlobalVariable.TAG_LOADING = true;
					var newPageMenuAttendence = new Forms.FormMenuAttendence();
		            NavigationPage.SetHasNavigationBar(newPageMenuAttendence, false);
					await Navigation.PushAsync(newPageMenuAttendence);
		            NavigationPage.SetHasNavigationBar(newPageMenuAttendence, true);
					break;

				case "Berita":
					GlobalVariable.TAG_FROM_PAGE = "News";
					GlobalVariable.TAG_LOADING = true;
					// Only Android toggles the bar around the push; other platforms push the news
					// page unchanged.
					if (Device.RuntimePlatform == "Android") {
						var newPageNews = new Forms.FormTabNews();
						NavigationPage.SetHasNavigationBar(newPageNews, false);
						await Navigation.PushAsync(newPageNews);
						NavigationPage.SetHasNavigationBar(newPageNews, true);
					}else{
						var newPageNews = new Forms.FormTabNews();
						await Navigation.PushAsync(newPageNews);
					}
					break;

				case "E-Pay Slip":
					GlobalVariable.TAG_FROM_PAGE = "EPayslip";
					GlobalVariable.TAG_LOADING = true;
					var newPageEPayslip = new Forms.FormEPayslip();
		            NavigationPage.SetHasNavigationBar(newPageEPayslip, false);
					await Navigation.PushAsync(newPageEPayslip);
		            NavigationPage.SetHasNavigationBar(newPageEPayslip, true);
					break;

				case "Pengobatan":
					GlobalVariable.TAG_FROM_PAGE = "Medical";
					GlobalVariable.TAG_LOADING = true;
					var newPageMedical = new Forms.FormMedical();
		            NavigationPage.SetHasNavigationBar(newPageMedical, false);
					await Navigation.PushAsync(newPageMedical);
		            NavigationPage.SetHasNavigationBar(newPageMedical, true);
					break;

				case "Monitoring Request":
					GlobalVariable.TAG_FROM_PAGE = "MonitoringRequest";
					GlobalVariable.TAG_LOADING = true;
					var newPageRequestOfITDevices = new Forms.FormEntryRequestOfITDevices();
		            NavigationPage.SetHasNavigationBar(newPageRequestOfITDevices, false);
					await Navigation.PushAsync(newPageRequestOfITDevices);
		            NavigationPage.SetHasNavigationBar(newPageRequestOfITDevices, true);
					break;

				case "Peminjaman BPKB":
					GlobalVariable.TAG_FROM_PAGE = "RequestBPKB";
					GlobalVariable.TAG_LOADING = true;
					var newPageRequest = new Forms.FormRequestBPKB();
		            NavigationPage.SetHasNavigationBar(newPageRequest, false);
					await Navigation.PushAsync(newPageRequest);
		            NavigationPage.SetHasNavigationBar(newPageRequest, true);
					break;

				case "Transportasi":
					GlobalVariable.TAG_FROM_PAGE = "Transportasi";
					GlobalVariable.TAG_LOADING = true;
					var newPageTransportasi = new Forms.FormIPKD();
		            NavigationPage.SetHasNavigationBar(newPageTransportasi, false);
					await Navigation.PushAsync(newPageTransportasi);
		            NavigationPage.SetHasNavigationBar(newPageTransportasi, true);
					break;

				default:
					// Reached by any tile title without a case of its own.
					DependencyService.Get<IToastHelper>().Show("Halaman tidak ditemukan");
					break;
			}
		}

		/// <summary>
		/// Tapping the toolbar button opens the pop-up if closed and closes it if open.
		/// </summary>
		void TapGestureRecognizerFocusMenuToolbar_Tapped(object sender, System.EventArgs e)
		{
			FrameMenuToolbar.IsVisible = !FrameMenuToolbar.IsVisible;
		}

		/// <summary>
		/// Tapping outside the pop-up always closes it.
		/// </summary>
		void TapGestureRecognizerUnfocusMenuToolbar_Tapped(object sender, System.EventArgs e)
		{
			FrameMenuToolbar.IsVisible = false;
		}

		/// <summary>
		/// Dispatches on the tapped string from SetToolbarMenu; each case closes the pop-up and
		/// clears the selection so the row does not stay highlighted.
		/// </summary>
		async void ListViewMenuToolbar_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			var action = e.Item.ToString();
			switch (action)
			{
				case "Keluar":
					FrameMenuToolbar.IsVisible = false;
					ListViewMenuToolbar.SelectedItem = null;
					// Logout runs only when the user picks "Ya"; "Tidak" leaves the session as it
					// is.
					if (await DisplayAlert("Konfirmasi", "Apakah Anda yakin?", "Ya", "Tidak"))
						await Logout();
					break;

				case "Profil":
					FrameMenuToolbar.IsVisible = false;
					ListViewMenuToolbar.SelectedItem = null;
					var profil = new Forms.FormDetailPersonal();
		            NavigationPage.SetHasNavigationBar(profil, false);
					await Navigation.PushAsync(profil);
		            NavigationPage.SetHasNavigationBar(profil, true);
					break;

				case "Bantuan":
					FrameMenuToolbar.IsVisible = false;
					ListViewMenuToolbar.SelectedItem = null;
					var help = new Forms.FormHelp();
					await Navigation.PushAsync(help);
					break;

				case "Tentang":
					FrameMenuToolbar.IsVisible = false;
					ListViewMenuToolbar.SelectedItem = null;
					var about = new Forms.FormAbout();
					await Navigation.PushAsync(about);
					break;
			}
		}

		/// <summary>
		/// Lets the user pick a gallery photo, shrinks it to the small size at quality 80, and
		/// uploads it as base64 under its file name.
		/// </summary>
		public async Task TakePhotosFromGallery()
		{
			if (CrossMedia.Current.IsPickPhotoSupported)
        	{
				using MediaFile photo = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
				        {
				            CompressionQuality = 80,
				            PhotoSize = PhotoSize.Small
				        });
        		if (photo != null)
        		{
					// The stream and the file it reads are disposed when the method ends.
					using Stream mystream = photo.GetStream();
					
						// The buffer is sized from the stream length, so the whole photo is read
						// into memory before encoding.
						byte[] bytes = new byte[mystream.Length];
						await mystream.ReadAsync(bytes, 0, (int)mystream.Length);
						string base64 = Convert.ToBase64String(bytes);

						var fileName = photo.Path;
						// Keeps the text after the last '/': /storage/DCIM/IMG_1.jpg gives
						// IMG_1.jpg; a path with no '/' gives -1 + 1 = 0 and the whole path is
						// used.
						await AccountHelper.UploadPictureProfile(fileName.Substring(fileName.LastIndexOf("/") + 1), base64);
						// Reloads from the server rather than showing the local file, so the image
						// reflects what was stored; this call is not awaited.
						GetImageProfile();
					}
				}
				else
					await DisplayAlert("Perhatian", "Tidak dapat mengakses galeri Anda", "OK");
		}

		/// <summary>
		/// Same flow as TakePhotosFromGallery, but with a new camera shot that the user may crop
		/// before it is returned.
		/// </summary>
		public async Task TakePhotosFromCamera()
		{
			if (CrossMedia.Current.IsCameraAvailable)
        	{
				using var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
				        {
				            CompressionQuality = 80,
							AllowCropping = true,
				            PhotoSize = PhotoSize.Small
				        });
        		// A null photo, such as when the camera is closed without a shot, skips the
        		// upload.
        		if (photo != null)
        		{
					//Convert Photo to Base64
					var fileName = photo.Path;
					using Stream mystream = photo.GetStream();

					
						byte[] bytes = new byte[mystream.Length];
						
						
						await mystream.ReadAsync(bytes, 0, (int)mystream.Length);
						string base64 = Convert.ToBase64String(bytes);

						// Sends the part after the last '/' as the file name, as in the gallery
						// flow.
						await AccountHelper.UploadPictureProfile(fileName.Substring(fileName.LastIndexOf("/") + 1), base64);
						GetImageProfile();
					}
				}
				else
					await DisplayAlert("Perhatian", "Tidak terdapat kamera yang dapat digunakan", "OK");
		}

		/// <summary>
		/// Only starts when online, since both choices end in an upload.
		/// </summary>
		async void ImageProfile_Tapped(object sender, System.EventArgs e)
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				FrameMenuToolbar.IsVisible = false;
				// Choosing "Batal" or dismissing the sheet returns a value that matches no case,
				// so nothing happens.
				string action = await DisplayActionSheet("Pilih Foto: ","Batal", null, "Galeri", "Kamera");
				switch (action)
				{
					case "Galeri":
						// A failed pick, read or upload is told to the user.
						try {
							await TakePhotosFromGallery();
						}catch (Exception ex) {
							await DisplayAlert("Perhatian", "Terjadi kesalahan pada saat mengganti foto profil", "OK");
						}
						break;

					case "Kamera":
						try {
							await TakePhotosFromCamera();
						}catch (Exception ex) {
							await DisplayAlert("Perhatian", "Terjadi kesalahan pada saat mengganti foto profil", "OK");
						}
						break;
				}
			}else
				await DisplayAlert("Perhatian", "Tidak dapat terhubung dengan jaringan internet", "OK");
			
		}
	}
}
