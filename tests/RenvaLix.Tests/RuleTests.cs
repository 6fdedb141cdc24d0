/*
 * Tests the sign-in, activation, list, link and session rules through the phone set up by
 * PhoneTest. Each fact either calls a static helper directly or starts a fresh phone, seeds its
 * local database or settings, drives it with typed commands, and checks the returned screen and
 * printed lines. Some facts change shared state, such as the server's sessions or a global page
 * tag, before acting.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RenvaLix.Bussines;
using RenvaLix.CustomControls;
using RenvaLix.Droid.CustomRenderer;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using RenvaLix.Interfaces;
using RenvaLix.Models;
using Xamarin.Forms;
using Xunit;

namespace RenvaLix.Tests
{
    /// <summary>The rules, branches and refusals that the jobs rest on.</summary>
    public class RuleTests : PhoneTest
    {
        /// <summary>
        /// Writes a row straight into the phone's SQLite database so lists can be checked without
        /// the server; the tests here call it after Start.
        /// </summary>
        static void Insert(object row)
        {
            using (var connection = DependencyService.Get<ISQLite>().GetConnection())
                connection.Insert(row);
        }

        /// <summary>
        /// The stored string holds two alert objects and a bare 7; only the two alerts are looked
        /// up by title below.
        /// </summary>
        [Fact]
        public void ReminderImport_ReadsTheIosFormat_AndClearsTheString()
        {
            // An alert may also be a plain string (its body), with no attachment.
            Settings.NotificationReminder = "[{\"aps\":{\"alert\":{\"title\":\"Slip gaji\",\"body\":\"Slip gaji sudah tersedia\",\"attachment\":{\"notificationTypeID\":\"3\"}}}}, 7, {\"aps\":{\"alert\":\"Rapat jam 9\"}}]";
            Start("iOS");
            var items = NotifikasiHelper.LoadNotification();
            var item = items.Single(i => i.Title == "Slip gaji");
            Assert.Equal(("Slip gaji", "Slip gaji sudah tersedia", "blue.png", false), (item.Title, item.Description, item.CoverImage, item.IsRead));
            // A plain string alert gives an empty title, its text as the description, and no cover
            // image.
            item = items.Single(i => i.Title == "");
            Assert.Equal(("Rapat jam 9", null), (item.Description, item.CoverImage));
            // Loading the reminders empties the stored string.
            Assert.Equal("", Settings.NotificationReminder);
        }

        [Fact]
        public void ListsCutTitlesAndDescriptions_AndPutTheNewestFirst()
        {
            Start();
            // Seventy and fifty characters, beyond the cut lengths checked below.
            Insert(new InboxItem { Title = new string('a', 70), Description = new string('b', 50), CreatedDateTime = new DateTime(2026, 1, 1) });
            Insert(new InboxItem { Title = "Baru", Description = "Pendek", CreatedDateTime = new DateTime(2026, 2, 1) });
            var inbox = NotifikasiHelper.LoadNotification();
            Assert.Equal("Baru", inbox[0].Title);
            // The 70-character title is cut to its first 60 characters plus "...", and the
            // 50-character description to 40 plus "...".
            Assert.Equal(new string('a', 60) + "...", inbox[1].Title);
            Assert.Equal(new string('b', 40) + "...", inbox[1].Description);

            Insert(new DetailNewsItem { id = 1, title = new string('c', 35), publishedDate = new DateTime(2026, 1, 1) });
            Insert(new DetailNewsItem { id = 2, title = "Terbaru", publishedDate = new DateTime(2026, 3, 1) });
            var news = NewsHelper.LoadDetailNewsFromDatabase();
            // The 35-character news title is cut to 30 plus "...", and the newer published date
            // comes first.
            Assert.Equal(new[] { "Terbaru", new string('c', 30) + "..." }, news.Select(n => n.title));
        }

        [Fact]
        public void InboxItem_DayMonthAndStar()
        {
            var item = new InboxItem { Created = "05 Mar 2018" };
            // "05 Mar 2018" gives the day "05" and the month "Mar"; the star stays grey until the
            // item is bookmarked.
            Assert.Equal(("05", "Mar", "inbox_star_grey.png"), (item.CreatedDate, item.CreatedMonth, item.InboxStatus));
            item.IsBookmarked = true;
            Assert.Equal("inbox_star_yellow.png", item.InboxStatus);
            // With no Created text, both parts are empty strings.
            Assert.Equal(("", ""), (new InboxItem().CreatedDate, new InboxItem().CreatedMonth));
        }

        [Fact]
        public void PortalBack_PopsWhenTheBreadcrumbCountIsEmptyOrUnparsable()
        {
            SignInAndActivate();
            // Both an empty answer and the text "null" fail to give a breadcrumb count, so back
            // pops to the home menu.
            foreach (var answer in new[] { "", "null" })
            {
                Do("pick FlowListViewMenu 4");
                // Replaces the web view's script call so that the breadcrumb query returns the
                // chosen answer.
                phone.CurrentPage.FindByName<ExtendedWebView>("WebviewEPayslip").EvaluateJavascript = script => Task.FromResult(answer);
                Assert.Contains("== FormHomeMenu", Do("back"));
            }
        }

        [Fact]
        public void ActivationCode_IsCappedAtFiveCharacters_AndRefusedEmptyOrWrong()
        {
            SignInAndActivate("budi", "Rahasia123");
            // Goes back to the sign-in form, so the same user signs in again and gets a new code.
            Do("tap ImageMenuToolbar", "pick ListViewMenuToolbar 3", "Ya");
            Do("type EntryUsername budi", "type EntryPassword Rahasia123", "tap ButtonLogin", "E-mail");
            Assert.Contains("Silakan masukkan kode aktivasi", Do("tap ButtonActivate"));
            // Nine digits are typed, and the entry keeps only the first five.
            Assert.Contains("Entry EntryActivationCode: 12345\n", Do("OK", "type EntryActivationCode 123456789"));
            // Picks a code that differs from the last one sent, so activation always fails.
            Assert.Contains("Kode aktivasi salah", Do("type EntryActivationCode " + (LastCode("budi") == "11111" ? "22222" : "11111"), "tap ButtonActivate"));
        }

        [Fact]
        public void EmailAddresses_AreCheckedForOneAtAndADottedDomain()
        {
            Assert.True(Utilities.IsValidEmailAddress("sari.w@example.org"));
            foreach (var bad in new[] { "", "sari", "sari@", "sari@example", "sari w@example.org", "a@b@example.org" })
                Assert.False(Utilities.IsValidEmailAddress(bad), bad);
        }

        [Fact]
        public void Renderer_RoutesLinksByKind_AndDownloadsHelpOnlyForTheHelpPage()
        {
            SignInAndActivate();
            var renderer = new CustomExtendedWebViewRenderer();
            renderer.SetElement(new ExtendedWebView());
            var client = renderer.Control.Client;
            var portal = Constants.WebServiceUrls.PortalUrl;
            // Drops earlier output, so the next Printed call holds only the handling of this link.
            Printed();
            Assert.True(client.ShouldOverrideUrlLoading(renderer.Control, portal + "handlers/File.ashx?plateno=B1234"));
            // The File.ashx link is taken over and printed with the user's access token appended.
            Assert.Contains("handlers/File.ashx?plateno=B1234&token=" + Settings.AccessTokenUser, Printed());
            // Other portal pages are not taken over and load in the view.
            Assert.False(client.ShouldOverrideUrlLoading(renderer.Control, portal + "DefaultMobile.aspx?token=x"));

            var help = portal + "handlers/Help.ashx?formid=Home&token=" + Settings.AccessTokenUser;
            var pdf = Path.Combine(DataFolder, "ExternalStorage", "Download", "Help.pdf");
            GlobalVariable.TAG_FROM_PAGE = "EPayslip";
            renderer.Control.LoadUrl(help);
            // With no commands, Do runs the phone until idle so that the load finishes.
            Do();
            Assert.False(File.Exists(pdf));
            // Only this page tag makes the help link download the PDF.
            GlobalVariable.TAG_FROM_PAGE = "Bantuan";
            renderer.Control.LoadUrl(help);
            Do();
            Assert.True(File.Exists(pdf));
        }

        [Fact]
        public void SignIn_RefusesEmptyFieldsAndAWrongPassword()
        {
            Start();
            Assert.Contains("Silakan masukkan nama pengguna dan kata sandi Anda", Do("type EntryUsername budi", "tap ButtonLogin"));
            Assert.Contains("Nama pengguna atau kata sandi Anda salah", Do("OK", "type EntryPassword salah", "tap ButtonLogin"));
            // The right password with domain 1 is still refused.
            Assert.Contains("Nama pengguna atau kata sandi Anda salah", Do("OK", "type EntryPassword Rahasia123", "pick PickerDomain 1", "tap ButtonLogin"));
            // No failed attempt stores a username.
            Assert.Equal("", Settings.Username);
        }

        [Fact]
        public void ASessionTheServerNoLongerKnows_LeadsBackToSignIn()
        {
            Start();
            Do("type EntryUsername budi", "type EntryPassword Rahasia123", "tap ButtonLogin", "E-mail");
            // Emptying the server's sessions makes the phone's session unknown to the server.
            Server.Sessions.Clear();
            Assert.Contains("Sesi Anda kadaluarsa, silakan masuk kembali", Do("tap LabelGetActivationCode"));
            var screen = Do("OK");
            Assert.Contains("== FormLogin", screen);
            // After OK, the sign-in form shows no alert left over.
            Assert.DoesNotContain("[alert]", screen);
        }
    }
}
