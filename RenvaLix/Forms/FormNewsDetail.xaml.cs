/*
 * Shows one DetailNewsItem: its title, author and published text, its thumbnail, and its HTML
 * content in a WebView, then logs the view through LogHelper.
 */
using RenvaLix.Bussines;
using RenvaLix.Constants;
using RenvaLix.Entities;
using RenvaLix.Interfaces;
using RenvaLix.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    public partial class FormNewsDetail : ContentPage
    {
        public FormNewsDetail(DetailNewsItem item)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS the WebView gets a fixed 640 by 640 size request, while other platforms
                // keep the layout's own sizing.
                this.WebViewDescription.WidthRequest = 640;
                this.WebViewDescription.HeightRequest = 640;
            }

            LabelTitle.Text = item.title;
            LabelCreated.Text = item.author + item.published;
            var source = new HtmlWebViewSource();
            source.Html = item.content;
            // Relative links and images in the HTML resolve against PortalUrl.
            source.BaseUrl = WebServiceUrls.PortalUrl;
            this.WebViewDescription.Source = source;
            this.ImageViewBackground.Source = item.thumb;

            // A logging failure is written out and swallowed, so the page still opens.
            try
            {
                LogHelper.AddLogActivities("Lihat", item.title, "Berita");
            }
            catch (Exception e)
            {
                DependencyService.Get<ILogHelper>().WriteLine(e.Message);
            }
        }
    }
}
