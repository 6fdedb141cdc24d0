// Stand-in for Android's web view (Android.Webkit): there is no browser engine here. LoadUrl fetches the page over
// HTTP and keeps its text, calling the client's OnPageStarted and OnPageFinished as Android does; scripts
// ("javascript:" addresses and EvaluateJavascript) are not run, and EvaluateJavascript answers "null", Android's
// answer for no value.
using System;
using System.Net.Http;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;

namespace Android.Webkit
{
    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8 }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public void SetSupportMultipleWindows(bool support) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebView : Java.Lang.Object
    {
        static readonly HttpClient Http = new HttpClient();

        public WebView(Context context) { Context = context; }

        public Context Context { get; }
        public WebSettings Settings { get; } = new WebSettings();
        public ViewStates Visibility { get; set; }
        public int ContentHeight { get; private set; }
        public WebViewClient Client { get; private set; } = new WebViewClient();
        /// <summary>The address of the page shown, and its text.</summary>
        public string Url { get; private set; }
        public string PageText { get; private set; }

        public void SetWebViewClient(WebViewClient client) { Client = client; }

        public void SetBackgroundColor(Color color) { }

        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue("null");

        public async void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                return;
            Url = url;
            PageText = null;
            ContentHeight = 0;
            Client.OnPageStarted(this, url, null);
            try
            {
                Show(await Http.GetStringAsync(url));
            }
            catch (Exception e)
            {
                Client.OnReceivedError(this, ClientError.Connect, e.Message, url);
                Show(e.Message);
            }
            Client.OnPageFinished(this, url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            Client.OnPageStarted(this, baseUrl, null);
            Show(data);
            Client.OnPageFinished(this, baseUrl);
        }

        void Show(string text)
        {
            PageText = text ?? "";
            ContentHeight = PageText.Length == 0 ? 0 : 16 * (1 + PageText.Split('\n').Length);
        }
    }
}
