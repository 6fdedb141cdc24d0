/*
 * Builds the forgot-password page and makes tapping the LabelForget label open a fixed web address
 * outside the app.
 */
using RenvaLix.Entities;
using System;
using Xamarin.Forms;

namespace RenvaLix.Forms
{
    public partial class FormForgetPassword : ContentPage
    {

        public FormForgetPassword()
        {
            InitializeComponent();

            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += (s, e) =>
            {
                Device.OpenUri(new System.Uri("https://portal.example/b2e"));
            };
            LabelForget.GestureRecognizers.Add(gestureRecognizer);
        }

    }

}
