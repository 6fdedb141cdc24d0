/*
 * Shows news with the first item as a banner (title, author and published text, background image)
 * and the rest in a pull-to-refresh ListView. On first appearance, LoadFile fills the page through
 * NewsHelper, reading the local database when offline and the web service when online. Pulling the
 * list runs ExecuteRefreshNews through the RefreshNews command, which needs a connection, and
 * IsBusy guards the refresh against re-entry. Tapping a list item or the banner title reads a
 * DetailNewsItem from SQLite and pushes FormNewsDetail with it. Each database read closes its
 * connection right after.
 */
using RenvaLix.Bussines;
using RenvaLix.Entities;
using RenvaLix.Interfaces;
using Plugin.Connectivity;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    public partial class FormNews : ContentPage
    {
        /// <summary>
        /// Keeps OnAppearing from reloading when the page shows again, such as after returning from
        /// FormNewsDetail.
        /// </summary>
        bool isAlreadyAppeared = false;
        /// <summary>
        /// Opened in the constructor and closed by LoadFile; each tap handler then assigns a fresh
        /// connection.
        /// </summary>
        private SQLiteConnection database;
        List<DetailNewsItem> listDetailNewsItem;

         bool isBusy;
        Command refreshNews;

        public FormNews()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == "Android") NavigationPage.SetHasNavigationBar(this, true);
            else NavigationPage.SetHasNavigationBar(this, false);

            listDetailNewsItem = new List<DetailNewsItem>();
            database = DependencyService.Get<ISQLite>().GetConnection();

            var gesture = new TapGestureRecognizer();
            gesture.Tapped += (s, e) =>
                {
                    LabelNewsTitle_Tapped();
                };
            this.LabelNewsTitle.GestureRecognizers.Add(gesture);

            SetListView();
        }

        protected override void OnAppearing()
        {
            if (!isAlreadyAppeared)
            {
                LoadFile();
                isAlreadyAppeared = true;
            }
            base.OnAppearing();
        }

        void SetListView()
        {
            this.ListViewNews.IsPullToRefreshEnabled = true;
            this.ListViewNews.ItemTapped += ListViewNews_ItemTapped;
            // Accessing RefreshNews here creates the command, so it exists before the list can
            // fire it.
            this.ListViewNews.RefreshCommand = RefreshNews;
            // Binds the list's refreshing flag two-way to an IsBusy path, but ExecuteRefreshNews
            // still calls EndRefresh itself at the end.
            this.ListViewNews.SetBinding(ListView.IsRefreshingProperty, "IsBusy", BindingMode.TwoWay);
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy == value)
                    return;

                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public Command RefreshNews
        {
            get
            {
                // Built lazily once, and it can execute only while IsBusy is false.
                return refreshNews ??
                    (refreshNews = new Command(ExecuteRefreshNews, () => !IsBusy));
            }
        }

        async void ExecuteRefreshNews()
        {
            // Returns at once if a refresh is already running, so overlapping pulls do nothing.
            if (IsBusy)
                return;
            IsBusy = true;
            RefreshNews.ChangeCanExecute();

            if (CrossConnectivity.Current.IsConnected)
            {
                DependencyService.Get<IProgressDialogHelper>().Show("Sedang memuat...");
                try
                {
                    listDetailNewsItem = await NewsHelper.LoadDetailNewsFromWebService();
                    // As in LoadFile, an empty result leaves the banner as it is; a failure is told
                    // to the user below.
                    if (listDetailNewsItem.Count > 0)
                    {
                        LabelNewsTitle.Text = listDetailNewsItem.FirstOrDefault().title;
                        LabelNewsModified.Text = listDetailNewsItem.FirstOrDefault().author + " " + listDetailNewsItem.FirstOrDefault().published;
                        ImageViewBackground.Source = listDetailNewsItem.FirstOrDefault().thumb;
                        // Removing the banner item keeps the list from repeating it: five results
                        // give one banner and four rows.
                        listDetailNewsItem.RemoveAt(0);
                    }

                    this.ListViewNews.ItemsSource = listDetailNewsItem;
                    DependencyService.Get<IProgressDialogHelper>().Hide();
                }
                catch (Exception)
                {
                    // The dialog is hidden here too, because the Hide call on the success path is
                    // skipped when the load throws.
                    DependencyService.Get<IProgressDialogHelper>().Hide();
                    await DisplayAlert("Perhatian", "Terjadi kesalahan silakan hubungi helpdesk", "OK");
                }
            }
            else
            {
                await DisplayAlert("Perhatian", "Tidak ada koneksi internet", "OK");
            }

            // Reached on every path, connected or not, so the command becomes executable again and
            // the spinner stops.
            IsBusy = false;
            RefreshNews.ChangeCanExecute();
            this.ListViewNews.EndRefresh();
        }

        public async void LoadFile()
        {
            DependencyService.Get<IProgressDialogHelper>().Show("Sedang memuat...");

            // Reads through the connection opened in the constructor and then closes it; the tap
            // handlers open their own connections.
            var news = database.Table<DetailNewsItem>().FirstOrDefault();
            database.Close();

            // When offline, the list comes from stored rows. When online, it comes from the web
            // service, and a failure is shown as an alert.
            if (!CrossConnectivity.Current.IsConnected)
            {
                listDetailNewsItem = NewsHelper.LoadDetailNewsFromDatabase();
                if (listDetailNewsItem.Count > 0)
                {
                    LabelNewsTitle.Text = listDetailNewsItem.FirstOrDefault().title;
                    LabelNewsModified.Text = listDetailNewsItem.FirstOrDefault().author + " " + listDetailNewsItem.FirstOrDefault().published;
                    ImageViewBackground.Source = listDetailNewsItem.FirstOrDefault().thumb;
                    listDetailNewsItem.RemoveAt(0);
                }

                this.ListViewNews.ItemsSource = listDetailNewsItem;
            }
            else
            {
                try
                {
                    listDetailNewsItem = await NewsHelper.LoadDetailNewsFromWebService();
                    if (listDetailNewsItem.Count > 0)
                    {
                        LabelNewsTitle.Text = listDetailNewsItem.FirstOrDefault().title;
                        LabelNewsModified.Text = listDetailNewsItem.FirstOrDefault().author + " " + listDetailNewsItem.FirstOrDefault().published;
                        ImageViewBackground.Source = listDetailNewsItem.FirstOrDefault().thumb;
                        listDetailNewsItem.RemoveAt(0);
                    }

                    this.ListViewNews.ItemsSource = listDetailNewsItem;
                }
                catch (Exception)
                {
                    await DisplayAlert("Perhatian", "Terjadi kesalahan silakan hubungi helpdesk", "OK");
                }
            }

            // The content is revealed and the dialog hidden whether loading succeeded, failed or
            // returned nothing.
            this.StackLayoutContent.IsVisible = true;
            DependencyService.Get<IProgressDialogHelper>().Hide();
        }

        async void ListViewNews_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            DetailNewsItem item = e.Item as DetailNewsItem;
            // Taps on anything other than a DetailNewsItem are ignored; otherwise the selection is
            // cleared so the row does not stay highlighted.
            if (item != null)
            {
                ((ListView)sender).SelectedItem = null;

                database = DependencyService.Get<ISQLite>().GetConnection();
                // Looks the item up again by id in SQLite and passes that stored row on, so if no
                // row with the same id is stored, the tap does nothing.
                var newsItem = database.Table<DetailNewsItem>().FirstOrDefault(x => x.id == item.id);
                database.Close();

                if (newsItem != null)
                {
                    var formNewsDetail = new FormNewsDetail(newsItem);
                    await Navigation.PushAsync(formNewsDetail);
                }
            }
        }

        async void LabelNewsTitle_Tapped()
        {
            database = DependencyService.Get<ISQLite>().GetConnection();
            // Opens the stored row with the latest publishedDate, read from the database rather
            // than taken from the banner's own item. With no stored rows, nothing happens.
            var newsItem = database.Table<DetailNewsItem>().OrderByDescending(x => x.publishedDate).FirstOrDefault();
            database.Close();

            if (newsItem != null)
            {
                var formNewsDetail = new FormNewsDetail(newsItem);
                await Navigation.PushAsync(formNewsDetail);
            }
        }
    }
}
