/*
 * Builds a two-tab page, news then inbox, choosing by platform whether the navigation bar shows
 * and whether the tabs carry titles and icons.
 */
using RenvaLix.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{       
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormTabNews : TabbedPage
    {
        public FormTabNews()
        {
            InitializeComponent();
            //Visibility (Build Condition for Multi OS)
            if (Device.RuntimePlatform == "Android"){ 
            // On Android the bar is hidden and the tabs get no title or icon.
            NavigationPage.SetHasNavigationBar(this, false); 
            this.Children.Add(new FormNews()); 
            this.Children.Add(new FormInbox()); 
            }
            else{ 
            // Other platforms keep the bar and label each tab with a title and icon image.
            NavigationPage.SetHasNavigationBar(this, true); 
            this.Children.Add(new FormNews() { Title = "Berita Terbaru", Icon = "newspaper.png" }); 
            this.Children.Add(new FormInbox() { Title = "Kotak Masuk", Icon = "inbox.png" }); 
            }
        }
    }
}
