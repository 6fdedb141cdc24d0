/*
 * Shows the inbox notifications from NotifikasiHelper and lets two toolbar buttons switch the list
 * between all items, bookmarked items and a text search. Two flags, statusBookmark and
 * statusSearch, hold the current mode, and each handler reads them to choose which list to bind to
 * ListViewInbox. OnAppearing rebuilds the list from these flags, so the list is reloaded when the
 * user comes back from the detail page. Tapping a row opens FormInboxDetail for that item's ID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using RenvaLix.Entities;
using RenvaLix.Constants;
using Xamarin.Forms;
using RenvaLix.Bussines;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;

namespace RenvaLix.Forms
{
    public partial class FormInbox : ContentPage
    {
        /// <summary>
        /// True while the search bar is shown; only SetFormSearch changes it.
        /// </summary>
        private bool statusSearch;
        /// <summary>
        /// True while only bookmarked items are listed; only SetBookmark changes it.
        /// </summary>
        private bool statusBookmark;

        public FormInbox()
        {
            InitializeComponent();

            // Only Android keeps the navigation bar; every other platform hides it.
            if (Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasNavigationBar(this, true);
            }
            else
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            SetToolbarItem();
            GetPesanMasuk();
            LoadContent();
        }

        public void SetToolbarItem()
        {
            // Priority orders the items, so bookmark (0) comes before search (1).
            ToolbarItem bookmark = new ToolbarItem { Text = "Bookmark", Icon = "menu_star.png", Priority = 0 };
            ToolbarItem search = new ToolbarItem { Text = "Search", Icon = "search.png", Priority = 1 };

            bookmark.Clicked += (sender, e) => {
                // The icon is picked from the flag before SetBookmark flips it: with the flag
                // false, the grey star is shown as bookmark mode turns on.
                if (!statusBookmark)
                    bookmark.Icon = "inbox_star_grey.png";
                else
                    bookmark.Icon = "menu_star.png";
                SetBookmark();

            };
            ToolbarItems.Add(bookmark);

            search.Clicked += (sender, e) => {
                // Same pattern as the bookmark button: the close icon shows while search is open,
                // and the search icon shows once it is closed.
                if (!statusSearch)
                    search.Icon = "close.png";
                else
                    search.Icon = "search.png";
                SetFormSearch();
            };
            ToolbarItems.Add(search);
        }

        public void LoadContent()
        {
            GetPesanMasuk();
        }

        /// <summary>
        /// Binds the full notification list and makes the list visible.
        /// </summary>
        public void GetPesanMasuk()
        {
            List<InboxItem> lsInboxItem = NotifikasiHelper.LoadNotification();
            ListViewInbox.ItemsSource = lsInboxItem;
            ListViewInbox.IsVisible = true;
        }

        protected override void OnAppearing()
        {
            // Bookmark mode is checked first, so when both flags are true the bookmarked list is
            // shown, not the search results.
            if (statusBookmark)
            {
                List<InboxItem> lsinboxitemBookmarked = NotifikasiHelper.LoadBookmarkedNotification();
                ListViewInbox.ItemsSource = lsinboxitemBookmarked;
                ListViewInbox.IsVisible = true;
            }
            else if (statusSearch)
            {
                // Reads the search text as it stands; null (nothing typed yet) is searched as an
                // empty string, which lists everything.
                String txt = searchBarInbox.Text ?? "";
                List<InboxItem> lsInboxItem = NotifikasiHelper.SearchNotification(txt);
                ListViewInbox.ItemsSource = lsInboxItem;
                ListViewInbox.IsVisible = true;
            }
            else
            {
                statusBookmark = false;
                List<InboxItem> lsInboxItem = NotifikasiHelper.LoadNotification();
                ListViewInbox.ItemsSource = lsInboxItem;
                ListViewInbox.IsVisible = true;
            }
        }

        /// <summary>
        /// Runs on each text change once SetFormSearch has subscribed it.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string txt = searchBarInbox.Text;
            // Text can be null after the bar is cleared; null or an empty string shows the full
            // list again.
            if (!string.IsNullOrEmpty(txt))
            {
                List<InboxItem> lsInboxItem = NotifikasiHelper.SearchNotification(txt);
                ListViewInbox.ItemsSource = lsInboxItem;
                ListViewInbox.IsVisible = true;
            }
            else
            {
                List<InboxItem> lsInboxItem = NotifikasiHelper.LoadNotification();
                ListViewInbox.ItemsSource = lsInboxItem;
                ListViewInbox.IsVisible = true;
            }
        }

        public void SetFormSearch()
        {
            if (!statusSearch)
            {
                ContentViewSearch.IsVisible = true;
                searchBarInbox.TextChanged += SearchBar_TextChanged;
                statusSearch = true;
            }
            else
            {
                // Closing search hides the bar and shows the full list, or the bookmarked one in
                // bookmark mode, but leaves the typed text in place.
                ContentViewSearch.IsVisible = false;
                statusSearch = false;
                List<InboxItem> lsInboxItem = statusBookmark ? NotifikasiHelper.LoadBookmarkedNotification() : NotifikasiHelper.LoadNotification();
                ListViewInbox.ItemsSource = lsInboxItem;
                ListViewInbox.IsVisible = true;
            }
        }

        /// <summary>
        /// Toggles bookmark mode and rebinds the list. Any search text is not applied here; the
        /// next text change replaces the list with SearchNotification results.
        /// </summary>
        public void SetBookmark()
        {
            if (!statusBookmark)
            {
                statusBookmark = true;
                List<InboxItem> lsinboxitemBookmarked = NotifikasiHelper.LoadBookmarkedNotification();
                ListViewInbox.ItemsSource = lsinboxitemBookmarked;
                ListViewInbox.IsVisible = true;
            }
            else
            {
                statusBookmark = false;
                List<InboxItem> lsInboxItem = NotifikasiHelper.LoadNotification();
                ListViewInbox.ItemsSource = lsInboxItem;
                ListViewInbox.IsVisible = true;
            }
        }

        private async void ListViewInbox_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var inboxItem = e.Item as InboxItem;
            if (inboxItem != null)
            {
                ((ListView)sender).SelectedItem = null;
                // Only the ID is passed; the detail page fetches the item itself.
                await Navigation.PushAsync(new FormInboxDetail(inboxItem.ID));
            }
        }
    }
}
