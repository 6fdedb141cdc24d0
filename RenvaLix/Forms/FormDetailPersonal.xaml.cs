/*
 * Fills the personal-detail labels from stored settings once, in the constructor.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaLix.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormDetailPersonal : ContentPage
    {
        public FormDetailPersonal()
        {
            InitializeComponent();

            // Keeps only the text after the last backslash, so "abc\def" shows "def"; a name with
            // no backslash is shown whole.
            LabelUsername.Text = Helpers.Settings.Username.Split('\\').Last();
            LabelEmail.Text = Helpers.Settings.Email;
            LabelNRP.Text = Helpers.Settings.NRP;
        }        

        private void ImageProfile_Tapped(object sender, EventArgs e)
        {
        }
    }
}
