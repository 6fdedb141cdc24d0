using RenvaLix.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormAbout : ContentPage
    {
        public FormAbout()
        {
            InitializeComponent();

            // DependencyService.Get returns null when no IVersion is registered, and this line
            // then throws.
            LabelVersion.Text = "Versi " + DependencyService.Get<IVersion>().Version;
        }
    }
}
