/*
 * A WebView that exposes refresh, go-back, can-go-back and JavaScript-evaluation delegates as
 * bindable properties. Each binding is OneWayToSource, so a delegate assigned to the property
 * flows out to the bound source. This lets a view model receive and call the delegate rather than
 * supply it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenvaLix.CustomControls
{
    public class ExtendedWebView : WebView
    {
        public static BindableProperty RefreshCommandProperty =
            BindableProperty.Create("RefreshCommand", typeof(Action), typeof(ExtendedWebView), null, BindingMode.OneWayToSource);

        public static BindableProperty GoBackCommandProperty =
            BindableProperty.Create("GoBackCommand", typeof(Action), typeof(ExtendedWebView), null, BindingMode.OneWayToSource);

        public static BindableProperty CanGoBackFunctionProperty =
            BindableProperty.Create("CanGoBackFunction", typeof(Func<bool>), typeof(ExtendedWebView), null, BindingMode.OneWayToSource);

        /// <summary>
        /// Takes a script string and returns its result asynchronously as a string. All four
        /// properties default to null, so invoking one before it is assigned throws
        /// NullReferenceException.
        /// </summary>
        public static BindableProperty EvaluateJavascriptProperty =
            BindableProperty.Create("EvaluateJavascript", typeof(Func<string, Task<string>>), typeof(ExtendedWebView),
                null, BindingMode.OneWayToSource);

        public Action RefreshCommand
        {
            get { return (Action)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }

        public Action GoBackCommand
        {
            get { return (Action)GetValue(GoBackCommandProperty); }
            set { SetValue(GoBackCommandProperty, value); }
        }

        public Func<bool> CanGoBackFunction
        {
            get { return (Func<bool>)GetValue(CanGoBackFunctionProperty); }
            set { SetValue(CanGoBackFunctionProperty, value); }
        }

        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty); }
            set { SetValue(EvaluateJavascriptProperty, value); }
        }
    }
}
