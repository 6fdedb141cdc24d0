/*
 * Renders the Forms ExtendedWebView on Android. On the first attach of a native view it turns on
 * JavaScript and multi-window support, and it gives the Forms element an EvaluateJavascript
 * delegate that turns the native callback into an awaitable string. A nested WebViewClient hides
 * each page while it loads behind a progress dialog, copies the measured content height into the
 * element's HeightRequest, and injects JavaScript chosen by GlobalVariable.TAG_FROM_PAGE to
 * restyle the portal page before showing it. The same client sends mail links, file handler links,
 * help links and any URL outside WebServiceUrls.PortalUrl to other activities. Help links go
 * through SavePdf, which downloads the file and passes it to ViewPDF to open in a PDF viewer.
 */
using System;
using System.IO;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using RenvaLix.Constants;
using RenvaLix.CustomControls;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(ExtendedWebView), typeof(RenvaLix.Droid.CustomRenderer.CustomExtendedWebViewRenderer))]

namespace RenvaLix.Droid.CustomRenderer
{
    /// <summary>
    /// The assembly-level ExportRenderer attribute registers this class for ExtendedWebView, so
    /// Forms creates one for each ExtendedWebView on Android. It keeps the Forms element and the
    /// native control in fields so the nested client and the EvaluateJavascript delegate can reach
    /// them after OnElementChanged has run.
    /// </summary>
    public class CustomExtendedWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// The Forms element cast to ExtendedWebView. It is null when the new element is not one,
        /// or when the renderer is being detached. ExtendedWebViewClient reads this field through
        /// its renderer reference after each page load to push the content height back into the
        /// Forms layout. While it is null, that step is skipped.
        /// </summary>
        private ExtendedWebView _xwebView;
        /// <summary>
        /// The native control captured from Control at each element change. It is used here for the
        /// settings, the client and the background set in OnElementChanged.
        /// </summary>
        private WebView _webView;
        /// <summary>
        /// Downloads link into the public Downloads directory under filename, then opens the file
        /// through ViewPDF. The download target and ViewPDF's source are built from the same
        /// directory and filename, so the two must match. For example, filename "Help.pdf" writes
        /// Downloads/Help.pdf and ViewPDF later reads that same file. A failed download throws from
        /// the await, and ViewPDF is then not reached. The WebClient is disposed when the method
        /// ends.
        /// </summary>
        public static async System.Threading.Tasks.Task SavePdf(string filename, string link, WebView view)
        {
            using WebClient webClient = new WebClient();
            var path = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path, filename);
            // The await makes sure the file has been fully written before ViewPDF reads it.
            await webClient.DownloadFileTaskAsync(link, path);
            // ViewPDF does its work synchronously and returns a task that is already complete, so
            // the copy and the viewer launch have happened by the time this call returns.
            ViewPDF(path,filename,view);
        }

        /// <summary>
        /// Copies the downloaded file from the public Downloads directory to the root of external
        /// storage. For a name containing ".pdf", it then launches whichever activity handles a
        /// view intent for "application/pdf". The whole file is read into memory, so the cost grows
        /// with file size. When it returns normally the task is already complete with true. A
        /// missing file or denied storage access surfaces as an exception from File.ReadAllBytes or
        /// File.WriteAllBytes.
        /// </summary>
        public static System.Threading.Tasks.Task ViewPDF(string path, string filename, WebView view)
        {
            
            // The source path is rebuilt from filename in the same way SavePdf built its download
            // target, so both point at the same file.
            Byte[] bytes = File.ReadAllBytes(System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path, filename));           // get file path
            // The target joins the external storage root and the filename with a plain slash. For
            // "Help.pdf" this gives <external root>/Help.pdf. Any file already at that path is
            // replaced, because WriteAllBytes overwrites.
            String filePath = Android.OS.Environment.ExternalStorageDirectory.Path + "/" + filename;
            
            File.WriteAllBytes(filePath, bytes);                                                    // create new file with bytes
            // This is a case-sensitive substring test on the whole target path. A name such as
            // "Help.PDF" makes the copy but launches no viewer.
            if (filePath.Contains(".pdf"))
            {
                // The file URI is built directly from the absolute target path, so the viewer
                // opens the copied file at its storage location.
                Android.Net.Uri pdfUri = Android.Net.Uri.Parse("file://" + filePath);                   // intent for display pdf
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(pdfUri, "application/pdf");
                // NewTask is needed because the activity is started from the application context
                // rather than from an Activity. ClearWhenTaskReset lets the viewer be removed from
                // the task when that task is reset.
                intent.SetFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
            
            // The returned task carries no information beyond completion, since every path that
            // gets here returns true.
            return System.Threading.Tasks.Task.FromResult(true);
        }

        public static bool isFilePresent(string filename)
        {
            return false;
        }

        /// <summary>
        /// Forms calls this when the renderer is attached to a new element or detached from one.
        /// The method installs the client once per native view and rewires the element's script
        /// bridge on every change.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            // The base call runs first, so Control is read only after the base renderer has set up
            // the native view for the new element.
            base.OnElementChanged(e);

            _xwebView = e.NewElement as ExtendedWebView;
            _webView = Control;

            // OldElement is null only on the first attach. The settings and client are therefore
            // installed once per native view, not again when the element is swapped.
            if (e.OldElement == null)
            {
                // JavaScript must be enabled for the client's injected styling scripts to run, and
                // for EvaluateJavascript to return any value.
                _webView.Settings.JavaScriptEnabled = true;
                // Together with the next setting, this lets page scripts ask for new windows
                // without a user gesture.
                _webView.Settings.SetSupportMultipleWindows(true);
                _webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                // The client receives this renderer so it can read _xwebView after each page
                // finishes loading.
                _webView.SetWebViewClient(new ExtendedWebViewClient(this));
            }
            // This runs on every element change, so the control stays transparent even after the
            // element is replaced.
            _webView.SetBackgroundColor(Android.Graphics.Color.Transparent);

            // When the element is not an ExtendedWebView, nothing is wired, and EvaluateJavascript
            // is left as it was.
            if (_xwebView != null)
            {
                // Replaces the element's EvaluateJavascript delegate each time the element
                // changes, turning the callback-based native API into an awaitable string. The
                // script is posted to the main thread. A thread-pool task then blocks on a
                // ManualResetEvent until the callback fires. This keeps the awaiting caller off
                // the UI thread, which must stay free to deliver the callback.
                _xwebView.EvaluateJavascript = async (js) =>
                {
                    // Starts unsignaled. It is set either by the JavaScript callback or straight
                    // away when there is no control to run the script.
                    System.Threading.ManualResetEvent reset = new System.Threading.ManualResetEvent(false);
                    // Stays empty when Control is null at dispatch time, so the caller receives an
                    // empty string in that case.
                    string response = string.Empty;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Without this early Set, the pool-thread wait below would never end once
                        // the control has gone away.
                        if (Control == null)
                            reset.Set();
                        // Android passes the callback the JSON encoding of the script's final
                        // value. A script ending in the text abc therefore comes back with quotes
                        // around it, and a script with no value comes back as null text.
                        Control?.EvaluateJavascript(js, new JavascriptCallback(r =>
                        {
                            // This write happens on the main thread and is read after WaitOne
                            // returns. The Set and WaitOne pair orders the write before the read.
                            response = r;
                            reset.Set();
                        }));
                    });
                    // WaitOne blocks a pool thread instead of the caller. Blocking the main thread
                    // here would stop the callback from ever running, and the wait would never
                    // end.
                    await System.Threading.Tasks.Task.Run(() => { reset.WaitOne(); });
                    return response;
                };
            }

        }

        /// <summary>
        /// Controls page loading for the renderer's native view. On start it hides the view and
        /// shows a progress dialog. On finish it restyles the page according to the tag. It also
        /// decides which navigations leave the WebView. One instance is attached per native view,
        /// so progressDialog tracks one load at a time.
        /// </summary>
        public class ExtendedWebViewClient : WebViewClient
        {
            /// <summary>
            /// A back-reference used to reach the renderer's private _xwebView, which a nested
            /// class is allowed to read.
            /// </summary>
            readonly CustomExtendedWebViewRenderer renderer;
            /// <summary>
            /// Non-null only from the first OnPageStarted of a load until the end of
            /// OnPageFinished. The null check in OnPageStarted relies on this to avoid stacking
            /// dialogs.
            /// </summary>
            ProgressDialog progressDialog;

            public ExtendedWebViewClient(CustomExtendedWebViewRenderer renderer)
            {
                this.renderer = renderer;
            }

            /// <summary>
            /// Runs at the start of every navigation inside the WebView, including redirects.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                // Hidden so the unstyled portal page never shows. Each styled case in
                // OnPageFinished makes it visible again after queueing its script.
                view.Visibility = ViewStates.Invisible;

                // A redirect fires OnPageStarted again before OnPageFinished. Reusing the existing
                // dialog avoids opening a second one that the single Dismiss at the end would
                // leave on screen.
                if (progressDialog == null)
                {
                    progressDialog = new ProgressDialog(view.Context);
                    progressDialog.SetMessage("Sedang memuat...");
                    // Not cancelable, so the back button cannot dismiss it during loading. It
                    // closes only at the end of OnPageFinished.
                    progressDialog.SetCancelable(false);
                    progressDialog.Show();
                }
            }
            /// <summary>
            /// Because this is async void, the WebView callback returns at the first await, and the
            /// rest continues later on the captured UI context. The method waits for a content
            /// height, pushes that height into the Forms layout, injects the styling script chosen
            /// by GlobalVariable.TAG_FROM_PAGE, and finally dismisses the progress dialog.
            /// </summary>
            public override async void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                // Polls ContentHeight once per second, at most 10 times, and checks before each
                // delay. If the height becomes nonzero after about 3 seconds, the loop stops after
                // 3 delays. If it stays 0, the loop gives up after about 10 seconds, and
                // HeightRequest is set to 0.
                for (var i = 10; view.ContentHeight == 0 && i > 0; i--)
                {
                    await System.Threading.Tasks.Task.Delay(1000);
                }
                // Copying the height lets the Forms layout size the element to the page content.
                if (renderer._xwebView != null)
                    renderer._xwebView.HeightRequest = view.ContentHeight;

                // The tag selects which script runs. A value that no case lists goes to default,
                // which only shows the view.
                switch (GlobalVariable.TAG_FROM_PAGE)
                {
                    // PERSONAL DATA
                    case "DataPribadi":
                        // Each script is run in the current page as a javascript: URL. The helper
                        // r is declared at the end but is usable earlier because of function
                        // hoisting. It tests document.readyState against /in/: "loading" and
                        // "interactive" match, "complete" does not. So r reschedules itself every
                        // 9 ms until the page is complete, then calls f. Here f hides
                        // mobile-container and polls every 500 ms for ahmhress001ButtonSave. Once
                        // found, it styles the page, clears the timer and shows the container.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "document.getElementsByClassName('mobile-container')[0].style.display = 'none'; " +
                                      "var timer = setInterval(function(){if(document.getElementById('ahmhress001ButtonSave') != null){" +
                                          "var label = document.getElementsByTagName('label');var loop2; for(loop2 = 0; loop2 < label.length; loop2++){label[loop2].style.cssText = 'color:red; font-size: 14px'; }" +
                                          "document.getElementById('ahmhress001ButtonSave').style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%; bottom: 0; position:fixed';" +
                                          "document.getElementById('ahmhress001_btnprocess').style.cssText = 'background-color:#ff3300 !important; color: #ffffff !important; height:40px; width: 100%;';" +
                                          "var label = document.getElementsByClassName('ahmhress-tab-label');var ulang; for(ulang = 0; ulang < label.length; ulang++){label[ulang].style.cssText ='color: red'; }" +
                                          "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.cssText ='background:white; color:red; height:45px; font-size:13px; border-left: 5px solid #fe252a'; }" +
                                          "var a = document.getElementsByClassName('ess-edit-button');var b; for(b = 0; b < a.length; b++){a[b].style.border='1px solid #ff3300'; a[b].style.borderRadius='3px'; }" +
                                          "document.getElementById('ahmhress001_personalData').style.display='none';"+
                                          "var pernyataan = document.getElementById('ahmhress001EventMessageWrapper'); if(pernyataan != null){pernyataan.style.cssText = 'padding-bottom:30px; margin-bottom: 50px'}" +        
                                          "clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        // Visible is set as soon as the script is queued. The script itself keeps
                        // mobile-container hidden until its styling pass is done, so the unstyled
                        // body does not show.
                        view.Visibility = ViewStates.Visible;
                        break;
                    // FAMILY DATA
                    case "DataKeluarga":
                        // Waits for ahmhress015_btnsubmit. Setting cssText to 'overflow:hidden'
                        // replaces the container's whole inline style rather than hiding it, and
                        // the final display='block' is added to that. If a lookup inside a tick
                        // finds nothing, for example a missing first form-maincontent, reading its
                        // style throws. That tick then ends before clearInterval, and the next
                        // tick 500 ms later tries again.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "document.getElementsByClassName('mobile-container')[0].style.cssText = 'overflow:hidden'; " +
                                      "var timer = setInterval(function(){if(document.getElementById('ahmhress015_btnsubmit') != null){" +
                                          "var y = document.getElementsByClassName('primary');var j; for(j = 0; j < y.length; j++){y[j].style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%'; }" +
                                          "var submit = document.getElementById('ahmhress015_btnsubmit'); if(submit != null){submit.style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%; bottom:0; left:0; position:fixed;';}" +
                                          "var add = document.getElementById('ahmhress015_btn_add'); if(add != null){add.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                          "var label = document.getElementsByTagName('label');var loop2; for(loop2 = 0; loop2 < label.length; loop2++){label[loop2].style.cssText = 'color:red; font-size: 14px'; }"+
                                          "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                          "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                          "var a = document.getElementsByClassName('ahmhress015_btnedit');var b; for(b = 0; b < a.length; b++){a[b].style.border='1px solid #ff3300'; a[b].style.borderRadius='3px'; }" +
                                          "var pernyataan = document.getElementById('ahmhress015_div_event'); if(pernyataan != null){pernyataan.style.cssText = 'padding-bottom:30px; margin-bottom: 50px'}" +        
                                          "clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        // The view is shown while the page script is still waiting for its marker
                        // element.
                        view.Visibility = ViewStates.Visible;
                        break;
                    // LEAVE REQUEST MENU
                    case "StokCuti":
                        // The container is hidden by replacing its cssText. The trigger is the
                        // first element with class heading, and only headings are restyled, each
                        // with a red left border.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "document.getElementsByClassName('mobile-container')[0].style.cssText = 'display:none'; " +
                                      "var timer = setInterval(function(){if(document.getElementsByClassName('heading').length > 0){" +
                                          "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.cssText = 'background:white; height:50px; border-left: 5px solid red; font-size: 15px'; }" +
                                 " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                   ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;
                    // LEAVE REQUEST
                    case "RequestCuti":
                        // Waits for mobilePageBody. It restyles the ahmhrntm023 filter panel and
                        // the AHMHRNTM023 default filter button, floats every label left, and adds
                        // a 100px bottom margin to AHMHRNTM023_list when that list exists.
                        view.LoadUrl("javascript: r(" +
                                     "function(){" +
                                       "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                       "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                       "document.getElementsByClassName('mobile-container')[0].style.cssText = 'overflow:hidden'; " +
                                       "var timer = setInterval(function(){if(document.getElementById('mobilePageBody') != null){" +
                                             "document.getElementById('ahmhrntm023FilterPanel').style.cssText = 'border-bottom:0px';"+
                                             "document.getElementById('AHMHRNTM023_btnFilterDefault').style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';" +
                                             "var label = document.getElementsByTagName('label');var loop2; for(loop2 = 0; loop2 < label.length; loop2++){label[loop2].style.cssText = 'color:red; font-size: 14px; float:left'}" +
                                             "var list = document.getElementById('AHMHRNTM023_list'); " +
                                                  "if(list != null){" +
                                                  "list.style.cssText = 'margin-bottom: 100px';}" +
                                         "clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                       ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        // Only for this tag, a finished page that is itself the portal's File.ashx
                        // handler is also handed to an outside viewer. Links the user taps are
                        // normally caught earlier by ShouldOverrideUrlLoading, but Android does
                        // not call that method for loads started with LoadUrl. Both sides of the
                        // test are lowercased, so casing differences do not matter.
                        if (url.ToLower().Contains((WebServiceUrls.PortalUrl + "handlers/File.ashx").ToLower()))
                        {
                            Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                            Intent intent = new Intent(Intent.ActionView, uri);
                            view.Context.StartActivity(intent);
                        }
                        break;
                    // SALARY SLIP MENU
                    case "EPayslip":
                        // Touches neither the loader nor mobile-container. It waits for any
                        // command-button element, then tightens the list and form padding, makes
                        // every command-button full width, colors the PDF icons red and hides
                        // every small element.
                        view.LoadUrl("javascript: r(" +
                                   "function(){" +
                                   "var timer = setInterval(function(){if(document.getElementsByClassName('command-button').length > 0){" +
                                        "document.getElementsByClassName('listContainer')[0].style.cssText = 'padding: 5px; margin-top: 0px';"+
                                        "document.getElementsByClassName('form-maincontent')[0].style.cssText = 'padding: 0px';" +
                                        "document.getElementsByClassName('command-button primary')[0].style.background='#d9d9d9 !important';" +
                                        "var a = document.getElementsByClassName('command-button');var b; for(b = 0; b < a.length; b++){a[b].style.cssText = 'padding:15px; color:black; width:100%'; }" +
                                        "var c = document.getElementsByClassName('icon-file-pdf');var d; for(d = 0; d < c.length; d++){c[d].style.cssText = 'color:red'; }" +
                                        "var e = document.getElementsByTagName('small');var f; for(f = 0; f < e.length; f++){e[f].style.cssText = 'display:none'; }" + 
                                   " clearInterval(timer); }}" +
                                   ", 500);}); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;
                    // MEDICAL MENU
                    case "Medical":
                        // Waits for personalDataMedical. It sizes inputs and selects to 40px and
                        // restyles labels, h2 elements, headings, detail labels and detail values.
                        // It then hides the first panel-info and personalDataMedical itself before
                        // showing the container. The marker is hidden, not removed, but the timer
                        // is cleared in the same tick, so the marker is not checked again.
                        view.LoadUrl("javascript: r(" +
                                   "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "document.getElementsByClassName('mobile-container')[0].style.display = 'none'; " +
                                      "var timer = setInterval(function(){if(document.getElementById('personalDataMedical') != null){var input = document.getElementsByTagName('input');var loop; for(loop = 0; loop < input.length; loop++){input[loop].style.cssText = 'height: 40px; font-size: 15px'; }" +
                                      "var label = document.getElementsByTagName('label');var loop2; for(loop2 = 0; loop2 < label.length; loop2++){label[loop2].style.cssText = 'color:red; font-size: 14px'; }" +
                                      "var select = document.getElementsByTagName('select');var loop3; for(loop3 = 0; loop3 < select.length; loop3++){select[loop3].style.cssText = 'height: 40px; font-size: 15px'; }" +
                                      "var z = document.getElementsByClassName('form-maincontent form-block grid');" +
                                      "var y = document.getElementsByTagName('h2');var j; for(j = 0; j < y.length; j++){y[j].style.cssText = 'color:black; font-size: 18px; border: 0px; margin-top: -4px'; }" +
                                      "var m = document.getElementsByClassName('heading');var n; for(n = 0; n < m.length; n++){m[n].style.cssText = 'background:white; height:50px; margin-top:-13px; border-left: 3px solid red'; }" +
                                      "var labelHead = document.getElementsByClassName('detailview-label');var a; for(a = 0; a < labelHead.length; a++){labelHead[a].style.cssText = 'color:red; font-size: 14px; margin-bottom: 5px'; }" +
                                      "var labelValue = document.getElementsByClassName('detailview-value');var b; for(b = 0; b < labelValue.length; b++){labelValue[b].style.cssText = 'margin-bottom: 10px; color: black'; }" +
                                        "document.getElementsByClassName('panel-info')[0].style.display='none';"+
                                      "document.getElementById('personalDataMedical').style.display = 'none'; clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;


                    // APPROVAL INBOX MENU
                    case "ApproveInbox":
                        // Triggered by the first totalDataText element. Besides the shared input,
                        // label and select sizing, it restyles AHMITWFS001_btnFilterDefault and
                        // the first filter-panel, and hides every form-header.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "document.getElementsByClassName('mobile-container')[0].style.display = 'none'; " +
                                   "var timer = setInterval(function(){if(document.getElementsByClassName('totalDataText').length > 0){var input = document.getElementsByTagName('input');var loop; for(loop = 0; loop < input.length; loop++){input[loop].style.cssText = 'height: 40px; font-size: 15px'; }" +
                                      "var label = document.getElementsByTagName('label');var loop2; for(loop2 = 0; loop2 < label.length; loop2++){label[loop2].style.cssText = 'color:red; font-size: 14px'; }" +
                                     "var select = document.getElementsByTagName('select');var loop3; for(loop3 = 0; loop3 < select.length; loop3++){select[loop3].style.cssText = 'height: 40px; font-size: 15px'; }" +
                        "document.getElementById('AHMITWFS001_btnFilterDefault').style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';" +
                         "document.getElementsByClassName('filter-panel')[0].style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px;';" +
                        "var z = document.getElementsByClassName('form-header');var k; for(k = 0; k < z.length; k++){z[k].style.display='none'; }" +
                      " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // ATTENDANCE
                    case "Attendance":
                        // Uses the same trigger and button styling as DataKeluarga, but does not
                        // hide the container beforehand, so the page shows before styling. It also
                        // hides the first panel-info.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "var timer = setInterval(function(){if(document.getElementById('ahmhress015_btnsubmit') != null){" +
                                          "var y = document.getElementsByClassName('primary');var j; for(j = 0; j < y.length; j++){y[j].style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%'; }" +
                                          "var submit = document.getElementById('ahmhress015_btnsubmit'); if(submit != null){submit.style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%; bottom:0; left:0; position:fixed;';}" +
                                          "var add = document.getElementById('ahmhress015_btn_add'); if(add != null){add.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                          "var label = document.getElementsByTagName('label');var loop2; for(loop2 = 0; loop2 < label.length; loop2++){label[loop2].style.cssText = 'color:red; font-size: 14px'; }" +
                                          "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                          "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                          "var a = document.getElementsByClassName('ahmhress015_btnedit');var b; for(b = 0; b < a.length; b++){a[b].style.border='1px solid #ff3300'; a[b].style.borderRadius='3px'; }" +
                                              "document.getElementsByClassName('panel-info')[0].style.display='none';"+
                                        " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // ABSENCE CORRECTION
                    case "CorrectionAbsence":
                        // Waits for mobilePageBody. It styles the ahmhrntm026 filter panel and
                        // filter button only when they exist, and makes every primary element 45px
                        // tall. It fixes the first btnAddData full width to the bottom edge,
                        // left-aligns labels, and hides the first panel-info.
                        view.LoadUrl("javascript: r(" +
                                   "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "var timer = setInterval(function(){if(document.getElementById('mobilePageBody') != null){var panelSearch = document.getElementById('ahmhrntm026FilterPanel'); if(panelSearch != null){panelSearch.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px; margin: 10px'}" +
                                      "var search = document.getElementById('AHMHRNTM026_btnFilterDefault'); if(search != null){search.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                      "var primary = document.getElementsByClassName('primary');var primaryloop; for(primaryloop = 0; primaryloop < primary.length; primaryloop++){primary[primaryloop].style.cssText = 'background-color:#ff3300 !important; height: 45px'; }" +
                                      "var add = document.getElementsByClassName('btnAddData')[0]; if(add != null){add.style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%; bottom:0; left:0; position:fixed;';}" +
                                      "var label = document.getElementsByTagName('label');var labelloop; for(labelloop = 0; labelloop < label.length; labelloop++){label[labelloop].style.cssText = 'color:red; font-size: 14px; text-align:left'; }" +
                                      "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                      "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                        "document.getElementsByClassName('panel-info')[0].style.display='none';" +
                                        " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;



                    // UNATTENDANCE REALIZATION
                    case "UnattendanceRealization":
                        // Styles the ahmhrntm024 filter panel, GenericLookupFilters and a lookup
                        // button found by its exact id, each only if present. It adds a 250px
                        // bottom margin to ahmhrntm024_ad_description_dtl. getElementsByClassName
                        // returns a collection, never null, so the checks on labelList and
                        // labelValueList always pass. An empty collection simply loops zero times.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "var timer = setInterval(function(){if(document.getElementById('mobilePageBody') != null){var panelSearch = document.getElementById('ahmhrntm024FilterPanel'); if(panelSearch != null){panelSearch.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px; margin: 10px'}" +
                                      "var panelSearchNumber = document.getElementById('GenericLookupFilters'); if(panelSearchNumber != null){panelSearchNumber.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px; margin: 10px'}" +
                                      "var search = document.getElementById('AHMHRNTM024_btnFilterDefault'); if(search != null){search.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                      "var searchNumber = document.getElementById('Lookup_btnFilter_430590911796412'); if(searchNumber != null){searchNumber.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                      "var add = document.getElementsByClassName('btnAddData')[0]; if(add != null){add.style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%; bottom:0';}" +
                                      "var label = document.getElementsByTagName('label');var labelloop; for(labelloop = 0; labelloop < label.length; labelloop++){label[labelloop].style.cssText = 'color:red; font-size: 14px; text-align:left'; }" +
                                      "var marginbot = document.getElementById('ahmhrntm024_ad_description_dtl'); if(marginbot != null){marginbot.style.cssText = 'margin-bottom: 250px;';}" + 
                                      "var labelList = document.getElementsByClassName('detailview-label'); if(labelList != null){var listloop = 0; for(listloop = 0; listloop < labelList.length; listloop++){labelList[listloop].style.cssText = 'color: red; font-size: 15px'}}" +
                                      "var labelValueList = document.getElementsByClassName('detailview-value'); if(labelValueList != null){var valueloop = 0; for(valueloop = 0; valueloop < labelValueList.length; valueloop++){labelValueList[valueloop].style.cssText = 'color: black; font-size: 13px; margin: 5px;'}}" +
                                      "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                      "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                        "document.getElementsByClassName('panel-info')[0].style.display='none';" +
                                        " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;
                        

                    // ATTACHMENT SUBMISSION
                    case "AttachmentSubmission":
                        // Waits for mobilePageBody. It styles the ahmhrntm025 filter panel and
                        // button, fixes the first btnAddData to the bottom edge, left-aligns
                        // labels, and gives every linkedit item a red outline before hiding the
                        // first panel-info.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "var timer = setInterval(function(){if(document.getElementById('mobilePageBody') != null){var panelSearch = document.getElementById('ahmhrntm025FilterPanel'); if(panelSearch != null){panelSearch.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px; margin: 10px'}" +
                                      "var search = document.getElementById('AHMHRNTM025_btnFilterDefault'); if(search != null){search.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                      "var add = document.getElementsByClassName('btnAddData')[0]; if(add != null){add.style.cssText = 'background-color:#ff3300 !important; height: 45px; width: 100%; bottom:0; left:0; position:fixed;';}" +
                                      "var label = document.getElementsByTagName('label');var labelloop; for(labelloop = 0; labelloop < label.length; labelloop++){label[labelloop].style.cssText = 'color:red; font-size: 14px; text-align:left;' }" +
                                      "var btnLinkEdit = document.getElementsByClassName('linkedit'); if(btnLinkEdit != null){for(var i = 0; i < btnLinkEdit.length; i++){btnLinkEdit[i].style.cssText = 'color: red !important; border: 1px solid red; border-radius: 3px;'}}" +
                                      "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                       "document.getElementsByClassName('panel-info')[0].style.display='none';" +
                                        " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // EMPLOYMENT DATA
                    case "DataKekaryawanan":
                        // Uses the mobilePageLoader class as its marker. The same element is
                        // restyled at the top of this script, so the first tick normally finds it,
                        // and the styling pass runs about 500 ms after the page is complete. It
                        // adds a 10px margin to each row, sets input font size and restyles
                        // headings.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "var timer = setInterval(function(){if(document.getElementsByClassName('mobilePageLoader')[0] != null){" +
                                         "var label = document.getElementsByTagName('label');var labelloop; for(labelloop = 0; labelloop < label.length; labelloop++){label[labelloop].style.cssText = 'color:red; font-size: 14px; text-align:left';}" +
                                        "var row = document.getElementsByClassName('row');var rowloop; for(rowloop = 0; rowloop < row.length; rowloop++){row[rowloop].style.cssText = 'margin:10px';}"+
                                      "var input = document.getElementsByTagName('input');var inputloop; for(inputloop = 0; inputloop < input.length; inputloop++){input[inputloop].style.cssText = 'font-size:14px';}"+
                                      "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                      "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                      "clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // MONITORING REQUEST
                    case "MonitoringRequest":
                        // Uses mobilePageLoader as its marker, as DataKekaryawanan does. Beyond
                        // styling, it hides the add button, column filter toggle, arrow, submit,
                        // save-as-draft and cancel controls, every file container and every
                        // panel-info. The edit loop starts at index 2 and steps by 3, so it hides
                        // the linkedit items at indices 2, 5 and 8, and so on.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                    "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                    "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                    "var timer = setInterval(function(){if(document.getElementsByClassName('mobilePageLoader')[0] != null){var container = document.getElementsByClassName('form-maincontent')[0]; if(container != null){container.style.cssText = 'padding:15px';}" +
                                        "var panelSearch = document.getElementsByClassName('filter-panel')[0]; if(panelSearch != null){panelSearch.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px;'}" +
                                    "var search = document.getElementById('AHMITHSR001_btnSearch'); if(search != null){search.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                    "var label = document.getElementsByTagName('label'); var labelloop; for(labelloop = 0; labelloop < label.length; labelloop++){label[labelloop].style.cssText = 'color:red; font-size: 15px; text-align:left'; }" +
                                    "var btnAdd = document.getElementsByClassName('btnAddData')[0]; if(btnAdd != null){btnAdd.style.display = 'none'}"+ 
                                    "var buttonItem = document.getElementsByClassName('linkedit'); if(buttonItem != null){for(var i = 0; i < buttonItem.length; i++){buttonItem[i].style.cssText = 'padding: 5px; border: 1px solid red; border-radius: 3px; color: red !important;'}}" +
                                    "var filter = document.getElementsByClassName('toggleColumnFilters')[0]; if(filter != null){filter.style.display = 'none';}"+
                                    "var arrow = document.getElementsByClassName('no-arrow')[0]; if(arrow != null){arrow.style.display = 'none'}" +
                                    "var textArea = document.getElementsByTagName('textarea'); if(textArea != null){for(var i = 0; i < textArea.length; i++){textArea[i].blur(); textArea[i].disabled = 'false'}}" +
                                    "var inputText = document.getElementsByTagName('input'); if(inputText != null){for(var i = 0; i < inputText.length; i++){inputText[i].blur(); inputText[i].disabled = 'false'}}" +
                                    "var fileInput = document.getElementsByClassName('input-control file-container'); if(fileInput != null){for(var i = 0; i < fileInput.length; i++){fileInput[i].style.display = 'none'}}" +
                                    "var panelInfo = document.getElementsByClassName('panel-info'); if(panelInfo != null){for(var i = 0; i < panelInfo.length; i++){panelInfo[i].style.display = 'none'}}" +
                                    "var inputSubmit = document.getElementById('ahmithsr001_submitbtn'); if(inputSubmit != null){inputSubmit.style.display = 'none'}" +
                                    "var saveDraft = document.getElementById('ahmithsr001_saveasdraft'); if(saveDraft != null){saveDraft.style.display = 'none'}" +
                                    "var cancel = document.getElementById('ahmithsr001_cancelbtn'); if(cancel != null){cancel.style.display = 'none'}" +
                                    "var edit = document.getElementsByClassName('linkedit'); if(edit != null){for(var i = 2; i < edit.length; i = i + 3){edit[i].style.display = 'none'}};" +
                                    "var span = document.getElementsByClassName('span15'); if(span != null){for(var i = 0; i < span.length; i++){span[i].style.cssText = 'width:100%'}}" +
                                      "document.getElementsByClassName('panel-info')[0].style.display='none';"+
                                      " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        // Shown after the first script is queued. The second script below is
                        // queued straight after it.
                        view.Visibility = ViewStates.Visible;

                        // A second pass whose timer2 is never cleared. Once the page is complete,
                        // every 500 ms it blurs inputs and textareas and hides file containers and
                        // panel-info again, for as long as the page stays loaded. Elements the
                        // page adds after the first pass are covered this way.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                      "var timer2 = setInterval(function(){if(document.getElementsByClassName('mobilePageLoader').length > 0){" +
                                      "var textArea = document.getElementsByTagName('textarea'); if(textArea != null){for(var i = 0; i < textArea.length; i++){textArea[i].blur(); textArea[i].disabled = 'false'}}" +
                                      "var inputText = document.getElementsByTagName('input'); if(inputText != null){for(var i = 0; i < inputText.length; i++){inputText[i].blur(); inputText[i].disabled = 'false'}}" +
                                      "var fileInput = document.getElementsByClassName('input-control file-container'); if(fileInput != null){for(var i = 0; i < fileInput.length; i++){fileInput[i].style.display = 'none'}}" +
                                      "var panelInfo = document.getElementsByClassName('panel-info'); if(panelInfo != null){for(var i = 0; i < panelInfo.length; i++){panelInfo[i].style.display = 'none'}} }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        break;

                    // READER
                    case "DataReader":
                        // Waits for mobilePageBody. It pads the first form-maincontent and styles
                        // the ahmhrntm029 filter panel, labels and the AHMHRNTM029 default filter
                        // button. It then sets that container's padding to 0px, restyles headings
                        // and hides the first panel-info before showing the container.
                        view.LoadUrl("javascript: r(" +
                                    "function(){" +
                                        "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                        "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                        "var timer = setInterval(function(){if(document.getElementById('mobilePageBody') != null){var container = document.getElementsByClassName('form-maincontent')[0]; if(container != null){container.style.cssText = 'padding:10px';}" +
                                        "var panelSearch = document.getElementById('ahmhrntm029FilterPanel'); if(panelSearch != null){panelSearch.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px; margin: 10px'}" +
                                        "var label = document.getElementsByTagName('label');var labelloop; for(labelloop = 0; labelloop < label.length; labelloop++){label[labelloop].style.cssText = 'color:red; font-size: 14px; text-align:left'; }" +
                                        "var search = document.getElementById('AHMHRNTM029_btnFilterDefault'); if(search != null){search.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                    "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                    "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                      "document.getElementsByClassName('panel-info')[0].style.display='none';"+
                                      " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}, 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // BPKB REQUEST
                    case "RequestBPKB":
                        // Waits for mobilePageBody. It styles the AHMHRESS022 filter button, the
                        // first filter-panel and the download button, adds a 50px top margin to
                        // AHMHRESS022_list, restyles headings and hides the first panel-info.
                        view.LoadUrl("javascript: r(" +
                                    "function(){var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                    "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                    "var timer = setInterval(function(){if(document.getElementById('mobilePageBody') != null){var container = document.getElementsByClassName('form-maincontent')[0]; if(container != null){container.style.cssText = 'padding:10px;';}" +
                                    "var search = document.getElementById('AHMHRESS022_btnFilterDefault'); if(search != null){search.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px; margin-bottom: 5px';}" +
                                    "var panelSearch = document.getElementsByClassName('filter-panel')[0]; if(panelSearch != null){panelSearch.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 5px;'}"+
                                    "var btnDownload = document.getElementById('AHMHRESS022_btnDownload'); if(btnDownload != null){btnDownload.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; width:100%; margin-bottom: 0px; border-radius: 5px'}"+
                                    "var tableList = document.getElementById('AHMHRESS022_list'); if(tableList != null){tableList.style.cssText = 'margin-top:50px'};" +
                                    "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                      "document.getElementsByClassName('panel-info')[0].style.display='none';"+
                                      " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;

                        // A second pass on a 200 ms timer that is not cleared. It pads the second
                        // form-maincontent, at index 1, whenever one exists, including one that
                        // appears after the first pass. With only one form-maincontent, index 1 is
                        // undefined, and the null check skips the step.
                        view.LoadUrl("javascript: r(" +
                                   "function(){" +
                                     "var timer2 = setInterval(function(){if(document.getElementsByClassName('mobilePageLoader').length > 0){" +
                                      "var container = document.getElementsByClassName('form-maincontent')[1]; if(container != null){container.style.cssText = 'padding-bottom:20px';} }}" +
                                     ", 200); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        break;

                    // VIEW BPKB
                    case "ViewBPKB":
                        // Waits for mobilePageBody and styles the AHMHRESS023 filter button, the
                        // export button, the first filter-panel and the headings. The btnExcel
                        // step later targets the same export button id and sets display to none,
                        // so its final state is not displayed.
                        view.LoadUrl("javascript: r(" +
                                    "function(){var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                    "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                    "var timer = setInterval(function(){if(document.getElementById('mobilePageBody') != null){var container = document.getElementsByClassName('form-maincontent')[0]; if(container != null){container.style.cssText = 'padding:10px';}" +
                                    "var search = document.getElementById('AHMHRESS023_btnFilterDefault'); if(search != null){search.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px; margin-bottom: 5px';}" +
                                    "var search2 = document.getElementById('AHMHRESS023_btnExportToExcel'); if(search2 != null){search2.style.cssText = 'background-color:#ffffff !important; color: #1ac6ff !important; border: 2px solid #1ac6ff; width: 100%; border-radius: 5px; height: 45px';}" +
                                    "var panelSearch = document.getElementsByClassName('filter-panel')[0]; if(panelSearch != null){panelSearch.style.cssText = 'padding:10px; box-shadow:0px 0px 1px 0px #888888; margin-bottom: 0px;'}"+
                                    "var btnExcel = document.getElementById('AHMHRESS023_btnExportToExcel'); if(btnExcel != null){btnExcel.style.display = 'none'}" +
                                    "document.getElementsByClassName('form-maincontent')[0].style.padding='0px';" +
                                    "var x = document.getElementsByClassName('heading');var i; for(i = 0; i < x.length; i++){x[i].style.background='white'; x[i].style.color='red'; x[i].style.height='45px'; x[i].style.fontSize='13px'; }" +
                                      "document.getElementsByClassName('panel-info')[0].style.display='none';"+
                                      " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}" +
                                      ", 500); }); function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // BANTUAN
                    case "Bantuan":
                        // For the help tag, a finished page whose URL contains the Help.ashx
                        // handler path is saved as Help.pdf and opened. SavePdf is started without
                        // awaiting, so this method goes on to dismiss the dialog while the
                        // download runs.
                        if (url.ToLower().Contains((WebServiceUrls.PortalUrl + "handlers/Help.ashx").ToLower()))
                        {
                            SavePdf("Help.pdf", url, view);
                        }
                        break;


                    // IPKD BOOKING    
                    case "IPKD_Booking":
                        // Hides the container and waits for totalDataText. It then calls the
                        // page's own mobileOnLoadBooking and uses the page's $ function to
                        // left-align AHMGAATM001_Filter_RataKiri elements. In an interval callback
                        // of a non-strict script, this is the global window object, and that is
                        // what gets passed.
                        view.LoadUrl("javascript: r( function() {" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                     "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "document.getElementsByClassName('mobile-container')[0].style.display = 'none'; " +
                                     "var timer = setInterval(function(){if(document.getElementsByClassName('totalDataText').length > 0){" +
                                       "{ mobileOnLoadBooking(this) } " +
                                            "$('.AHMGAATM001_Filter_RataKiri').css('text-align','left');" +
                                     " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}, 500); });" + "function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // IPKD MONITORING
                    case "IPKD_Monitoring":
                        // Runs the monitoring check and paging hide first. It then reads the value
                        // of #ahmgaatm001_getIsDriver: exactly "DRIVER" selects the driver
                        // monitoring display, and any other value, including empty, selects the
                        // passenger display. All of this happens in one tick, before
                        // clearInterval.
                        view.LoadUrl("javascript: r( function() {" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                     "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                        "document.getElementsByClassName('mobile-container')[0].style.display = 'none'; " +
                        "var timer = setInterval(function(){if(document.getElementsByClassName('totalDataText').length > 0){$('.AHMGAATM001_Filter_RataKiri').css('text-align','left');" +
                                       " { AHMGAATM001_mobileCheckMonitoring(this)} { AHMGAATM001_pagingHide(this) } " +
                                      "if( $('#ahmgaatm001_getIsDriver').val() == \"DRIVER\" ){ " +
                                        "AHMGAATM001_SetMobileDisplayMonitoringDriver(this) }" +
                                      "else { " +
                                        "AHMGAATM001_SetMobileDisplayMonitoringPassenger(this) }" +
                                 " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}, 500); });" + "function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // IPKD CHECK IN /OUT
                    case "IPKD_CheckInOut":
                        // Follows the same sequence as IPKD_Monitoring but calls the menu
                        // variants. Exactly "DRIVER" picks the driver menu display, and any other
                        // value picks the passenger menu display.
                        view.LoadUrl("javascript: r( function() {" +
                                      "var mobilePage = document.getElementsByClassName('mobilePageLoader')[0]; if(mobilePage != null){mobilePage.style.cssText = 'background: white'}" +
                                      "var loading = document.getElementsByClassName('loadingBlock')[0]; if(loading != null){loading.style.cssText = 'border:0px; background: white; color: black; font-size: 18px'}" +
                                      "document.getElementsByClassName('mobile-container')[0].style.display = 'none'; " +
                                      "var timer = setInterval(function(){if(document.getElementsByClassName('totalDataText').length > 0){$('.AHMGAATM001_Filter_RataKiri').css('text-align','left');" +
                                        " { AHMGAATM001_mobileCheckMenu(this)} { AHMGAATM001_pagingHide(this)} if( $('#ahmgaatm001_getIsDriver').val() == \"DRIVER\" ){ " +
                                       "AHMGAATM001_SetMobileDisplayMobileMenuDriver(this) }else { " +
                                       "AHMGAATM001_SetMobileDisplayMobileMenuPassenger(this) }" +
                                 " clearInterval(timer); document.getElementsByClassName('mobile-container')[0].style.display = 'block'; }}, 500); });" + "function r(f){/in/.test(document.readyState)?setTimeout('r('+f+')',9):f()}");
                        view.Visibility = ViewStates.Visible;
                        break;

                    // Unknown or unset tags get no script. The view is only shown.
                    default:
                        view.Visibility = ViewStates.Visible;
                        break;
                }

                // Runs after the case's script has been queued. LoadUrl returns at once, so the
                // dialog can close while the page's polling timer is still waiting. Setting the
                // field to null lets the next OnPageStarted create a new dialog.
                if (progressDialog != null)
                {
                    progressDialog.Dismiss();
                    progressDialog = null;
                }
            }
            /// <summary>
            /// Returning true stops the WebView from loading the URL, and false lets it load inside
            /// the view. The checks run in order, the first match wins, and all comparisons are
            /// lowercase. For example, a portal File.ashx?plateno link gets the token and opens
            /// outside, a plain portal page returns false, and a URL on any other host opens
            /// outside.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // Any URL containing mailto: goes to the mail handler. It is tested first, so it
                // takes precedence over every portal rule.
                if (url.ToLower().Contains("mailto:"))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    view.Context.StartActivity(intent);
                    return true;
                }
                else if (url.ToLower().StartsWith((WebServiceUrls.PortalUrl + "handlers/File.ashx?plateno").ToLower()))
                { 
                    // This branch must stay ahead of the general File.ashx test below, which would
                    // also match and open the link without the token. The token is added with &
                    // because the matched prefix already starts the query with ?. For example,
                    // File.ashx?plateno=X becomes File.ashx?plateno=X&token= followed by the
                    // user's access token.
                    Android.Net.Uri uri = Android.Net.Uri.Parse(url+"&token="+Settings.AccessTokenUser);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    view.Context.StartActivity(intent);
                    return true;
                }
                else if (url.ToLower().Contains((WebServiceUrls.PortalUrl + "handlers/File.ashx").ToLower()))
                {
                    // Other portal File.ashx links open outside without a token.
                    Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    view.Context.StartActivity(intent);
                    return true;
                }
                else if(url.ToLower().Contains((WebServiceUrls.PortalUrl + "handlers/Help.ashx").ToLower()))
                {
                    // Help links are downloaded and opened by SavePdf without awaiting. Returning
                    // true keeps the WebView on the current page.
                    SavePdf("Help.pdf",url, view);
                    return true;
                }
                else if (!url.ToLower().StartsWith(WebServiceUrls.PortalUrl.ToLower()))
                {
                    // A URL that does not start with the portal base leaves the app for whichever
                    // activity handles view intents for it. A link to another site, for instance,
                    // opens in a browser app.
                    Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    view.Context.StartActivity(intent);
                    return true;
                }

                // Portal pages stay inside the WebView, where OnPageStarted and OnPageFinished
                // then run for them.
                return false;

            }
            public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
            {
               
            }
        }

        /// <summary>
        /// Adapts a managed Action&lt;string&gt; to Android's IValueCallback so it can be passed to
        /// WebView.EvaluateJavascript. Deriving from Java.Lang.Object gives it the Java peer that
        /// the native side needs in order to call back.
        /// </summary>
        internal class JavascriptCallback : Java.Lang.Object, IValueCallback
        {
            /// <summary>
            /// May be null. OnReceiveValue then does nothing.
            /// </summary>
            private Action<string> _callback;

            public JavascriptCallback(Action<string> callback)
            {
                _callback = callback;
            }

            public void OnReceiveValue(Java.Lang.Object value)
            {    
                // Convert.ToString uses the Java value's ToString text and turns a null value into
                // an empty string, so a non-null callback always receives a non-null string.
                _callback?.Invoke(Convert.ToString(value));
            }
        }

    }
}
