// Stand-in for Xamarin.Forms.Platform.Android's web view renderer: it creates the Android web view for its
// element and loads the element's Source into it whenever the Source changes (an address, or the HTML of an
// HtmlWebViewSource). The phone stand-in creates one for each web view, through Xamarin.Forms' Registrar.
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class WebViewRenderer : IRegisterable
    {
        public global::Android.Webkit.WebView Control { get; private set; }
        public WebView Element { get; private set; }

        public void SetElement(WebView element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            Control = Control ?? new global::Android.Webkit.WebView(global::Android.App.Application.Context);
            OnElementChanged(new ElementChangedEventArgs<WebView>(oldElement, element));
            element.PropertyChanged += OnElementPropertyChanged;
            Load();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e) { }

        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Load();
        }

        void Load()
        {
            if (Element.Source is UrlWebViewSource url)
                Control.LoadUrl(url.Url);
            else if (Element.Source is HtmlWebViewSource html)
                Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
        }
    }
}

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer for an element type, found by Xamarin.Forms' Registrar.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}
