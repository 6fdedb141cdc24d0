/*
 * A content page carrying a bindable back-button override flag, false by default, and an action to
 * run; this class only stores them and never reads either.
 */
using System;
using Xamarin.Forms;

namespace RenvaLix.CustomControls
{
    public class CustomContentPage : ContentPage
    {
        public static readonly BindableProperty EnableBackButtonOverrideProperty =
            BindableProperty.Create("EnableBackButtonOverride", typeof(bool), typeof(CustomContentPage), false);

        public Action CustomBackButtonAction { get; set; }

        public bool EnableBackButtonOverride
        {
            get { return (bool)GetValue(EnableBackButtonOverrideProperty); }
            set { SetValue(EnableBackButtonOverrideProperty, value); }
        }


    }
}
