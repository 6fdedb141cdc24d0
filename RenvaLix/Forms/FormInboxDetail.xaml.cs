/*
 * Shows one inbox item fetched by its ID. Tapping the star image toggles the item's bookmark. The
 * toolbar Delete button removes the item after a confirmation and then returns to the previous
 * page.
 */
using System;
using RenvaLix.Constants;
using Xamarin.Forms;
using RenvaLix.Bussines;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using RenvaLix.Entities;

namespace RenvaLix.Forms
{
    public partial class FormInboxDetail : ContentPage
    {
        /// <summary>
        /// Mirrors inboxItem.IsBookmarked after each tap.
        /// </summary>
        private bool statusBookmark;
        private int inboxItemID;

        /// <summary>
        /// Does not call InitializeComponent, so the page has no XAML content; only the ID
        /// constructor builds the page.
        /// </summary>
        public FormInboxDetail()
        {


        }

        public FormInboxDetail(int mInboxItemID)
        {
            {
                InitializeComponent();

                ToolbarItem deleteInbox = new ToolbarItem { Icon = "garbage.png", Text = "Delete", Priority = 0 };
                ToolbarItems.Add(deleteInbox);

                deleteInbox.Clicked += ToolbarItemDelete_Clicked;

                inboxItemID = mInboxItemID;

                InboxItem inboxItem = NotifikasiHelper.GetInboxItem(inboxItemID);

                LabelTitle.Text = inboxItem.Title;
                LabelCreated.Text = inboxItem.Created;
                LabelDescription.Text = inboxItem.Description;
                ImageBookmark.Source = inboxItem.InboxStatus;
                statusBookmark = inboxItem.IsBookmarked;

                var gestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                gestureRecognizer.Tapped += (sender, e) =>
                {

                    // Both branches do the same steps. SetBookmark toggles the stored item, the
                    // local copy is flipped to match, the image is refreshed from the item, and
                    // the flag is re-read from the item.
                    if (!statusBookmark)
                    {
                        NotifikasiHelper.SetBookmark(inboxItemID);
                        inboxItem.IsBookmarked = !inboxItem.IsBookmarked;
                        ImageBookmark.Source = inboxItem.InboxStatus;
                        statusBookmark = inboxItem.IsBookmarked;
                    }
                    else
                    {
                        NotifikasiHelper.SetBookmark(inboxItemID);
                        inboxItem.IsBookmarked = !inboxItem.IsBookmarked;
                        ImageBookmark.Source = inboxItem.InboxStatus;
                        statusBookmark = inboxItem.IsBookmarked;
                    }
                };
                ImageBookmark.GestureRecognizers.Add(gestureRecognizer);

            }
        }

        async void ToolbarItemDelete_Clicked(object sender, EventArgs e)
        {
            // The item is deleted only when the user answers "Ya". The page then pops back, and
            // the inbox's OnAppearing reloads its list.
            if (await DisplayAlert("Konfirmasi", "Apakah Anda yakin?", "Ya", "Tidak") == true)
            {
                NotifikasiHelper.DeleteInbox(inboxItemID);
                await Navigation.PopAsync();
            }

        }
    }
}
