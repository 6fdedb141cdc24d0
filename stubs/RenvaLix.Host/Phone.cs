// Stand-in for the phone: creates the real App, shows its pages as a platform does (IsPlatformEnabled,
// Appearing and Disappearing, a renderer for each web view), and gives a text screen: it prints the current page,
// each alert, action sheet and toast, and takes plain commands (see Help).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using DLToolkit.Forms.Controls;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using RenvaLix.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace RenvaLix.Host
{
    public sealed class Phone : IDisposable
    {
        public const string Help =
            "Commands: type NAME TEXT | tap NAME (a view, button or toolbar item, by name or text) | pick [NAME] INDEX (a list row or picker item) | " +
            "refresh [NAME] (pull a list) | tab INDEX | follow LINK (in the page's web view, by its text or address) | back | " +
            "push TYPE TITLE | MESSAGE (a notification kept for the next start) | device register TOKEN | device unregister | quit. " +
            "An open alert or action sheet takes the next line as its answer (a button's text).";

        readonly MainLoop loop;
        readonly ConditionalWeakTable<WebView, WebViewRenderer> renderers = new();
        readonly Queue<object> dialogs = new();
        List<Page> shownPages = new();

        Phone(MainLoop loop)
        {
            this.loop = loop;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => dialogs.Enqueue(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => dialogs.Enqueue(sheet));
        }

        public App App { get; private set; }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        /// <summary>Sets the platform up, creates App and starts it, as the Android head does.</summary>
        public static Phone Start(string runtimePlatform = "Android")
        {
            var phone = new Phone(PhoneSetup.Setup(runtimePlatform));
            phone.App = new App();
            phone.App.SendStart();
            phone.RunUntilIdle();
            return phone;
        }

        /// <summary>The command loop: the screen after each command, until quit or the end of the input.</summary>
        public void Run(TextReader input, bool echo)
        {
            Console.WriteLine(Help);
            Console.Write(Screen());
            for (string line; (line = input.ReadLine()) != null;)
            {
                if (echo)
                    Console.WriteLine("> " + line);
                if (!Execute(line))
                    break;
                Console.Write(Screen());
            }
        }

        public void RunUntilIdle()
        {
            Sync();
            loop.RunUntilIdle(Sync);
        }

        /// <summary>The page the user sees: the top of the navigation stack, or a tabbed page's current tab.</summary>
        public Page CurrentPage => shownPages.LastOrDefault();

        /// <summary>Runs one command, or answers the open alert or action sheet, then waits until the app is idle.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (dialogs.Count > 0)
                Answer(line);
            else if (line == "quit")
                return false;
            else if (line.Length > 0)
            {
                try
                {
                    if (!Command(line))
                        return false;
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
                {
                    Console.WriteLine("[phone] " + e.Message);
                }
            }
            RunUntilIdle();
            return true;
        }

        bool Command(string line)
        {
            var words = line.Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "type":
                    var target = rest.Split(' ', 2);
                    switch (Find(target[0]))
                    {
                        // The whole text is set at once here, and Completed (or
                        // SearchButtonPressed) is never raised; on a device each key changes the
                        // text, and the return key raises Completed.
                        case Entry entry: entry.Text = target.Length > 1 ? target[1] : ""; break;
                        case SearchBar searchBar: searchBar.Text = target.Length > 1 ? target[1] : ""; break;
                        default: throw new ArgumentException("No entry named " + target[0]);
                    }
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "pick":
                    Pick(rest);
                    break;
                case "refresh":
                    var list = (rest.Length > 0 ? Find(rest) : Views(CurrentPage).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled)) as ListView
                        ?? throw new ArgumentException("No list to refresh");
                    ((IListViewController)list).SendRefreshing();
                    break;
                case "tab":
                    var tabbed = Application.Current.MainPage.Navigation.NavigationStack.Last() as TabbedPage ?? throw new ArgumentException("This page has no tabs");
                    tabbed.CurrentPage = tabbed.Children[int.Parse(rest)];
                    break;
                case "follow":
                    Follow(rest);
                    break;
                case "back":
                    return Back();
                case "push":
                    var notification = Regex.Match(rest, @"^(\S+)\s+(.*?)\s*\|\s*(.*)$");
                    if (!notification.Success)
                        throw new ArgumentException("push TYPE TITLE | MESSAGE");
                    var reminders = string.IsNullOrEmpty(Helpers.Settings.NotificationReminder) ? new JArray() : JArray.Parse(Helpers.Settings.NotificationReminder);
                    reminders.Add(new JObject { ["message"] = notification.Groups[3].Value, ["title"] = notification.Groups[2].Value, ["notificationTypeID"] = notification.Groups[1].Value });
                    Helpers.Settings.NotificationReminder = reminders.ToString(Newtonsoft.Json.Formatting.None);
                    Console.WriteLine("[notification] kept for the next start: " + notification.Groups[2].Value);
                    break;
                case "device":
                    if (rest.StartsWith("register "))
                    {
                        Helpers.Settings.DeviceToken = rest.Substring("register ".Length).Trim();
                        Bussines.NotifikasiHelper.RegisterGCMDevice();
                    }
                    else if (rest == "unregister")
                        Bussines.NotifikasiHelper.UnRegisterGCMDevice();
                    else
                        throw new ArgumentException("device register TOKEN | device unregister");
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
            return true;
        }

        void Answer(string line)
        {
            switch (dialogs.Peek())
            {
                case AlertArguments alert when line == alert.Accept || line == alert.Cancel:
                    dialogs.Dequeue();
                    alert.SetResult(line == alert.Accept);
                    break;
                case ActionSheetArguments sheet when line == sheet.Cancel || line == sheet.Destruction || sheet.Buttons.Contains(line):
                    dialogs.Dequeue();
                    sheet.SetResult(line);
                    break;
                default:
                    Console.WriteLine("[phone] answer with a button's text");
                    break;
            }
        }

        void Tap(string name)
        {
            var page = CurrentPage;
            var found = Find(name, false)
                ?? Views(page).FirstOrDefault(v => v is Button b && b.Text == name || v is Label l && l.Text == name && l.GestureRecognizers.Count > 0)
                ?? (object)ToolbarItems(page).FirstOrDefault(t => t.Text == name)
                ?? throw new ArgumentException("Nothing to tap named " + name);
            switch (found)
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case TapGestureRecognizer recognizer:
                    recognizer.SendTapped((View)recognizer.Parent);
                    break;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        recognizer.SendTapped(view);
                    break;
                default:
                    throw new ArgumentException(name + " does not answer a tap");
            }
        }

        void Pick(string text)
        {
            var words = text.Split(' ');
            var index = int.Parse(words.Last());
            var view = words.Length > 1 ? Find(words[0]) : Views(CurrentPage).FirstOrDefault(v => v is ListView || v is Picker);
            switch (view)
            {
                case FlowListView flow:
                    flow.OnFlowItemTapped(flow.FlowItemsSource.Cast<object>().ElementAt(index));
                    break;
                case ListView list:
                    ((IListViewController)list).NotifyRowTapped(index, Cells(list).ElementAt(index));
                    break;
                case Picker picker:
                    picker.SelectedIndex = index;
                    break;
                default:
                    throw new ArgumentException("No list to pick from");
            }
        }

        /// <summary>Android's back key: a page with EnableBackButtonOverride runs its own action, any other pops.</summary>
        bool Back()
        {
            // Only EnableBackButtonOverride and a pop of the main page's navigation stack are
            // handled here. On Android, Xamarin.Forms first sends the back press to the page
            // through SendBackButtonPressed, so OnBackButtonPressed overrides and modal pages get
            // it, and the app closes only when nothing handles it.
            var navigation = Application.Current.MainPage.Navigation;
            var top = navigation.NavigationStack.Last();
            if (top is CustomContentPage custom && custom.EnableBackButtonOverride)
                custom.CustomBackButtonAction?.Invoke();
            else if (navigation.NavigationStack.Count > 1)
                navigation.PopAsync();
            else
            {
                Console.WriteLine("[phone] the app is closed");
                return false;
            }
            return true;
        }

        /// <summary>Follows a link of the page's web view as Android does: the client may take it, else it loads.</summary>
        void Follow(string link)
        {
            var renderer = Views(CurrentPage).OfType<WebView>().Where(w => w.IsVisible).Select(Renderer).FirstOrDefault(r => r?.Control.PageText != null)
                ?? throw new ArgumentException("No web page is shown");
            var page = new HtmlDocument();
            page.LoadHtml(renderer.Control.PageText);
            // The link is loaded straight from its href, so the page's click handlers for it never
            // run, as they would on a tap in Android's web view.
            var href = page.DocumentNode.Descendants("a").Where(a => a.InnerText.Trim() == link || a.GetAttributeValue("href", "") == link)
                .Select(a => HtmlEntity.DeEntitize(a.GetAttributeValue("href", ""))).FirstOrDefault() ?? link;
            var url = new Uri(new Uri(renderer.Control.Url), href).ToString();
            var client = renderer.Control.Client;
            if (!client.ShouldOverrideUrlLoading(renderer.Control, url))
                renderer.Control.LoadUrl(url);
        }

        /// <summary>What a platform does as pages come and go: enables them, sends Appearing and Disappearing, renders web views.</summary>
        void Sync()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                return;
            main.IsPlatformEnabled = true;
            var pages = new List<Page>();
            // Only MainPage and the CurrentPage chain of its containers are walked here, so a page
            // on the modal stack never appears or counts as shown; a real platform shows a pushed
            // modal page above the rest.
            for (Page page = main; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                page.IsPlatformEnabled = true;
                pages.Add(page);
            }
            foreach (var page in shownPages.Except(pages).Reverse())
                page.SendDisappearing();
            foreach (var page in pages.Except(shownPages))
            {
                page.SendAppearing();
                foreach (var webView in Views(page, true).OfType<WebView>())
                    Renderer(webView);
            }
            shownPages = pages;
            // The web views of pages that have left the app are destroyed, as Android does with their renderers.
            foreach (var (webView, renderer) in renderers.Where(r => !InApp(r.Key)).ToList())
            {
                renderer.Control.Destroy();
                renderers.Remove(webView);
            }
        }

        static bool InApp(Element element)
        {
            while (element != null && !(element is Application))
                element = element.Parent;
            return element != null;
        }

        WebViewRenderer Renderer(WebView webView)
        {
            if (renderers.TryGetValue(webView, out var renderer))
                return renderer;
            renderer = Registrar.Registered.GetHandlerForObject<IRegisterable>(webView) as WebViewRenderer;
            if (renderer != null)
            {
                renderers.Add(webView, renderer);
                renderer.SetElement(webView);
            }
            return renderer;
        }

        object Find(string name, bool required = true)
        {
            foreach (var page in shownPages.AsEnumerable().Reverse())
                if (Names(page).FirstOrDefault(n => n.Value == name).Key is object found)
                    return found;
            return required ? throw new ArgumentException("Nothing named " + name) : null;
        }

        /// <summary>The views and gesture recognizers a page's XAML names, by their generated fields.</summary>
        static Dictionary<object, string> Names(Page page) =>
            page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.DeclaringType != typeof(Page) && f.DeclaringType.Assembly == page.GetType().Assembly)
                .Select(f => (value: f.GetValue(page), f.Name)).Where(f => f.value != null)
                .GroupBy(f => f.value).ToDictionary(g => g.Key, g => g.First().Name);

        static IEnumerable<Element> Views(Element element, bool hiddenToo = false)
        {
            if (element is VisualElement visual && !visual.IsVisible && !hiddenToo)
                yield break;
            yield return element;
            if (element is ListView || element is TabbedPage)
                yield break;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var view in Views(child, hiddenToo))
                    yield return view;
        }

        static IEnumerable<ToolbarItem> ToolbarItems(Page page) =>
            page.ToolbarItems.Concat((page.Parent as TabbedPage)?.ToolbarItems ?? Enumerable.Empty<ToolbarItem>());

        static IEnumerable<Cell> Cells(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (var i = 0; i < items.Count; i++)
                yield return items[i];
        }

        /// <summary>The current page as text, then the open alert or action sheet.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            var page = CurrentPage;
            if (page == null)
                return "";
            var names = Names(page);
            var tabbed = page.Parent as TabbedPage;
            text.AppendLine("== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title) + " ==");
            if (tabbed != null)
                text.AppendLine("Tabs: " + string.Join("  ", tabbed.Children.Select((t, i) => "[" + i + "] " + (t.Title ?? t.GetType().Name) + (t == page ? " *" : ""))));
            foreach (var view in Views(page))
            {
                names.TryGetValue(view, out var name);
                var label = name == null ? "" : " " + name;
                switch (view)
                {
                    case Label l when !string.IsNullOrEmpty(l.Text):
                        text.AppendLine("Label" + label + ": " + l.Text);
                        break;
                    case Entry e:
                        text.AppendLine("Entry" + label + ": " + (e.IsPassword ? new string('*', e.Text?.Length ?? 0) : e.Text) + (string.IsNullOrEmpty(e.Text) ? " (" + e.Placeholder + ")" : ""));
                        break;
                    case SearchBar s:
                        text.AppendLine("SearchBar" + label + ": " + s.Text + (string.IsNullOrEmpty(s.Text) ? " (" + s.Placeholder + ")" : ""));
                        break;
                    case Picker p:
                        text.AppendLine("Picker" + label + ": " + p.SelectedItem + "  (" + string.Join(", ", p.Items.Select((item, i) => i + " " + item)) + ")");
                        break;
                    case Button b:
                        text.AppendLine("Button" + label + ": " + b.Text);
                        break;
                    case Image i when i.Source != null:
                        text.AppendLine("Image" + label + ": " + Source(i.Source));
                        break;
                    case FlowListView flow:
                        text.AppendLine("List" + label + ":");
                        var index = 0;
                        foreach (var item in flow.FlowItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                        {
                            var tile = (View)flow.FlowColumnTemplate.CreateContent();
                            tile.BindingContext = item;
                            text.AppendLine("  [" + index++ + "] " + Row(tile));
                        }
                        break;
                    case ListView list:
                        text.AppendLine("List" + label + (list.IsRefreshing ? " (refreshing)" : "") + ":");
                        index = 0;
                        foreach (var cell in Cells(list))
                            text.AppendLine("  [" + index++ + "] " + Row(cell));
                        break;
                    case WebView web:
                        var control = Renderer(web)?.Control;
                        text.AppendLine("WebView" + label + ": " + (control?.Url ?? Source(web.Source)));
                        if (control?.PageText != null)
                        {
                            var document = new HtmlDocument();
                            document.LoadHtml(control.PageText);
                            var words = document.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Text && n.ParentNode.Name != "script")
                                .Select(n => HtmlEntity.DeEntitize(n.InnerText).Trim());
                            text.AppendLine("  | " + Regex.Replace(string.Join(" ", words.Where(w => w.Length > 0)), @"\s+", " "));
                        }
                        break;
                }
            }
            var toolbar = ToolbarItems(page).Select(t => "[" + t.Text + "]").ToList();
            if (toolbar.Count > 0)
                text.AppendLine("Toolbar: " + string.Join(" ", toolbar));
            switch (dialogs.Count > 0 ? dialogs.Peek() : null)
            {
                case AlertArguments alert:
                    text.AppendLine("[alert] " + alert.Title + ": " + alert.Message + "  (" + string.Join(" / ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)) + ")");
                    break;
                case ActionSheetArguments sheet:
                    text.AppendLine("[action sheet] " + sheet.Title + "  (" + string.Join(" / ", sheet.Buttons.Append(sheet.Destruction).Append(sheet.Cancel).Where(b => b != null)) + ")");
                    break;
            }
            return text.ToString();
        }

        static string Row(object cell)
        {
            switch (cell)
            {
                case ImageCell image:
                    return string.Join(" | ", new[] { image.Text, image.Detail, Source(image.ImageSource) }.Where(s => !string.IsNullOrEmpty(s)));
                case TextCell textCell:
                    return string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(s => !string.IsNullOrEmpty(s)));
                case ViewCell viewCell:
                    return Row(viewCell.View);
                default:
                    return string.Join(" | ", Views((Element)cell).Select(v => v is Label l ? l.Text : v is Image i && i.Source != null ? Source(i.Source) : null).Where(s => !string.IsNullOrEmpty(s)));
            }
        }

        static string Source(object source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            StreamImageSource => "(picture)",
            UrlWebViewSource url => url.Url,
            HtmlWebViewSource => "(HTML)",
            _ => null
        };
    }
}
