// Stand-in for Android's web view (Android.Webkit): AngleSharp with AngleSharp.Css and AngleSharp.Js is its browser
// engine. LoadUrl fetches the page over HTTP (a page answered with an error status shows its body, as a browser does)
// and keeps it as a document at its address, whose own scripts run as they load; LoadDataWithBaseURL keeps the given
// HTML the same way. Each load calls the client's OnPageStarted and OnPageFinished, as Android does. A "javascript:"
// address and EvaluateJavascript run their script on the page shown; EvaluateJavascript hands back its value as JSON
// text, "null" when there is none or the script fails. A script that sets the page's location makes the web view load
// that address as a navigation. A page's timers stop when another page replaces it or the web view is destroyed.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using AngleSharp;
using AngleSharp.Browser;
using AngleSharp.Dom;
using AngleSharp.Io;
using AngleSharp.Js;
using AngleSharp.Scripting;
using Jint;
using Jint.Native.Json;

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

    public class WebView : Java.Lang.Object, INavigationHandler
    {
        static readonly HttpClient Http = new HttpClient();
        static readonly IConfiguration Browser = Configuration.Default.WithCss().WithJs();

        readonly IBrowsingContext browser;
        IDocument document;

        public WebView(Context context)
        {
            Context = context;
            browser = BrowsingContext.New(Browser.WithOnly<INavigationHandler>(this));
        }

        public Context Context { get; }
        public WebSettings Settings { get; } = new WebSettings();
        public ViewStates Visibility { get; set; }
        public int ContentHeight { get; private set; }
        public WebViewClient Client { get; private set; } = new WebViewClient();
        /// <summary>The address of the page shown, and the page as it stands now.</summary>
        public string Url { get; private set; }
        public string PageText => document?.DocumentElement?.OuterHtml;

        public void SetWebViewClient(WebViewClient client) { Client = client; }

        public void SetBackgroundColor(Color color) { }

        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(Run(script));

        public async void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                Run(url.Substring("javascript:".Length));
                return;
            }
            Url = url;
            Show(url, null);
            Client.OnPageStarted(this, url, null);
            try
            {
                using (var response = await Http.GetAsync(url))
                    Show(url, await response.Content.ReadAsStringAsync(), response.StatusCode);
            }
            catch (Exception e)
            {
                Client.OnReceivedError(this, ClientError.Connect, e.Message, url);
                Show(url, e.Message);
            }
            Client.OnPageFinished(this, url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            Client.OnPageStarted(this, baseUrl, null);
            Show(baseUrl ?? "about:blank", data);
            Client.OnPageFinished(this, baseUrl);
        }

        /// <summary>Ends the page shown and its timers, as Android's destroy does.</summary>
        public void Destroy() => Show(null, null);

        /// <summary>Replaces the page shown with a document of the text (none for null), its scripts run on the way.</summary>
        void Show(string url, string text, HttpStatusCode status = HttpStatusCode.OK)
        {
            var shown = document;
            // Off this thread, whose synchronization context is the main loop waiting here.
            document = text == null ? null : Task.Run(() => browser.OpenAsync(page => page.Content(text).Address(url).Status(status))).Result;
            shown?.Dispose();
            ContentHeight = string.IsNullOrEmpty(text) ? 0 : 16 * (1 + text.Split('\n').Length);
        }

        /// <summary>Runs a script on the page shown: its value as JSON text, "null" when it has none or fails.</summary>
        string Run(string script)
        {
            if (document == null)
                return "null";
            var engine = browser.GetService<JsScriptingService>().GetOrCreateJint(document);
            lock (engine)
            {
                try
                {
                    var json = new JsonSerializer(engine).Serialize(engine.Evaluate(script));
                    return json.IsUndefined() ? "null" : json.AsString();
                }
                catch (Exception)
                {
                    return "null";
                }
            }
        }

        bool INavigationHandler.SupportsProtocol(string protocol) => true;

        /// <summary>A script set the page's location: the web view loads it as a navigation, on the main thread.</summary>
        Task<IDocument> INavigationHandler.NavigateAsync(DocumentRequest request, CancellationToken cancel)
        {
            var url = request.Target.Href;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                if (!Client.ShouldOverrideUrlLoading(this, url))
                    LoadUrl(url);
            });
            return Task.FromResult<IDocument>(null);
        }
    }
}
