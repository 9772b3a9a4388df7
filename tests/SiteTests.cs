/*
 * Drives the running site over HTTP and checks its pages, JSON answers, redirects, CSV exports and
 * uploads. Browser wraps one HttpClient with its own cookie container, so each Browser instance is
 * a separate session, and calls on the same instance continue it. Redirects are not followed, so
 * tests can inspect 302 answers and their Location header. Headers given to the constructor go on
 * every request, while headers passed to Send or Get apply to that request only. Get and Post
 * assert a 200 status before returning the body; Send returns the raw response for redirects,
 * refusals and files.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace ZALVOVEL.Tests
{
    /// <summary>A browser with its own session, against the site that test.sh starts.</summary>
    public class Browser
    {
        /// <summary>
        /// One client per Browser: its handler's cookie container keeps the session cookie between
        /// calls, so a new Browser starts a new session.
        /// </summary>
        private readonly HttpClient client;

        public Browser(params string[] headers)
        {
            // AllowAutoRedirect is off so Send returns a 302 itself, letting tests read its
            // Location instead of the page it points to.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            {
                // The site root comes from the SiteUrl app setting, and relative paths given to
                // Send resolve against it; a missing setting makes the Uri constructor throw on
                // null.
                BaseAddress = new Uri(ConfigurationManager.AppSettings["SiteUrl"]),
                Timeout = TimeSpan.FromMinutes(3)
            };
            foreach (string header in headers)
            {
                // Each header is written as "Name: value" and split at the first ": " only, so a
                // value containing ": " stays whole; every entry must contain ": " or pair[1] is
                // out of range.
                string[] pair = header.Split(new[] { ": " }, 2, StringSplitOptions.None);
                // Adding without validation accepts custom names such as User-Profile-UID and
                // values the typed header parsers might reject.
                client.DefaultRequestHeaders.TryAddWithoutValidation(pair[0], pair[1]);
            }
        }

        public HttpResponseMessage Send(HttpMethod method, string path, HttpContent content = null, params string[] headers)
        {
            var request = new HttpRequestMessage(method, path) { Content = content };
            foreach (string header in headers)
            {
                string[] pair = header.Split(new[] { ": " }, 2, StringSplitOptions.None);
                request.Headers.TryAddWithoutValidation(pair[0], pair[1]);
            }
            // Blocks on the task with Result, so a transport failure reaches the test as an
            // AggregateException.
            return client.SendAsync(request).Result;
        }

        public string Get(string path, params string[] headers)
        {
            HttpResponseMessage response = Send(HttpMethod.Get, path, null, headers);
            // Any other status, including a 302 the client does not follow, fails the test here.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The body is HTML-decoded so assertions compare plain text, such as accented names
            // and ">" separators, instead of entities.
            return WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result);
        }

        public string Post(string path, string form = "")
        {
            // The default empty form posts an empty form-urlencoded body.
            HttpResponseMessage response = Send(HttpMethod.Post, path, new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Unlike Get, the body is not decoded, so JSON answers are compared exactly as sent.
            return response.Content.ReadAsStringAsync().Result;
        }

        public static string Between(string html, string id)
        {
            // Non-greedy and Singleline: captures from the div with this id to the first closing
            // div, across line breaks, so a nested div would cut it short; the id goes into the
            // pattern unescaped. If no such div exists, the group is empty and the result is an
            // empty string, which tests use to check a page lacks the block.
            Match match = Regex.Match(html, "<div id=\"" + id + "\">(.*?)</div>", RegexOptions.Singleline);
            // Strips every tag and trims, leaving only text; crumbs rendered as links become
            // "United States > Northeast > New York".
            return Regex.Replace(match.Groups[1].Value, "<[^>]+>", "").Trim();
        }
    }

    /// <summary>
    /// Each test makes its own Browser instances; server-side records are kept apart by unique
    /// names or deleted afterwards.
    /// </summary>
    public class SiteTests
    {
        [Fact]
        public void FirstRequestStartsASessionFromTheProfile()
        {
            // With no profile header the session starts at brand 1 on a geography that is not the
            // lowest level, with a one-entry crumb path.
            var defaults = new Browser();
            Assert.Equal("1", defaults.Get("/App/GetSelectedBrand"));
            Assert.Equal("false", defaults.Get("/App/GetIsLowestGeogLevel"));
            Assert.Equal("United States", Browser.Between(defaults.Get("/Exhibit/Obretec"), "crumbs"));

            // A User-Profile-UID header selects another profile, whose session starts on a
            // lowest-level geography three levels deep.
            var user = new Browser("User-Profile-UID: 2");
            Assert.Equal("2", user.Get("/App/GetSelectedBrand"));
            Assert.Equal("true", user.Get("/App/GetIsLowestGeogLevel"));
            Assert.Equal("United States > Northeast > New York", Browser.Between(user.Get("/Exhibit/Obretec"), "crumbs"));
        }

        [Fact]
        public void CultureFollowsProfileThenBrowserThenFirstImplemented()
        {
            // Reads the click analysis page's date range; its format shows which culture the
            // request ran under.
            Func<Browser, string> dates = browser => Regex.Match(browser.Get("/Admin/ClickAnalysis"), "<p id=\"dates\">(.*?)</p>").Groups[1].Value;
            // The User-Profile-Language header outranks Accept-Language: fr-CA gives the same
            // format as the French browser below even though the browser asks for en-US.
            Assert.Equal("2020-01-01 - 2030-12-31", dates(new Browser("User-Profile-Language: fr-CA", "Accept-Language: en-US")));
            Assert.Equal("2020-01-01 - 2030-12-31", dates(new Browser("Accept-Language: fr-FR,en;q=0.5")));
            // A German browser gets the month-first form rather than a German one.
            Assert.Equal("01/01/2020 - 12/31/2030", dates(new Browser("Accept-Language: de-DE")));

            var browser = new Browser();
            // In one session the per-request profile language still switches the crumb text, so
            // culture is chosen per request.
            Assert.Equal("United States", Browser.Between(browser.Get("/Exhibit/Obretec", "User-Profile-Language: en-US"), "crumbs"));
            Assert.Equal("États-Unis", Browser.Between(browser.Get("/Exhibit/Obretec", "User-Profile-Language: fr-CA"), "crumbs"));
        }

        [Fact]
        public void ObretecShowsItsExhibitCrumbsAndTimePeriodWhichNoOtherPageShows()
        {
            var browser = new Browser();
            // A non-exhibit page has neither block, or has them empty; Between returns "" either
            // way.
            string other = browser.Get("/Admin/UserAudit");
            Assert.Equal("", Browser.Between(other, "crumbs"));
            Assert.Equal("", Browser.Between(other, "timePeriod"));

            // The Market Share link's href is taken from the page's own menu, so the route the
            // menu produces is what gets tested.
            string page = browser.Get(Regex.Match(other, "<a href=\"([^\"]*)\">Market Share</a>").Groups[1].Value);
            Assert.Contains("<h2 class=\"exhibitHeader\">Market Share</h2>", page);
            Assert.Equal("2025 Q4", Browser.Between(page, "timePeriod"));
            // At the default, non-lowest geography the export link carries reportLevel=False.
            Assert.Contains("/Exhibit/ObretecCSV?reportLevel=False", page);
        }

        /// <summary>
        /// Fetches an export and checks its media type, attachment file name, line count, and that
        /// every line is two or more double-quoted fields joined by commas, with no quote inside a
        /// field.
        /// </summary>
        private static void AssertCsv(Browser browser, bool reportLevel, string fileName, int rows)
        {
            HttpResponseMessage response = browser.Send(HttpMethod.Get, "/Exhibit/ObretecCSV?reportLevel=" + reportLevel);
            Assert.Equal("text/csv", response.Content.Headers.ContentType.MediaType);
            // Content-Disposition may wrap the file name in quotes, so they are trimmed before
            // comparing.
            Assert.Equal(fileName, response.Content.Headers.ContentDisposition.FileName.Trim('"'));
            // A leading byte-order mark is dropped so the first line starts with a quote; both
            // CRLF and LF endings split, and empty entries, such as after a trailing newline, are
            // not counted.
            string[] lines = response.Content.ReadAsStringAsync().Result.TrimStart('\uFEFF').Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(rows, lines.Length);
            Assert.All(lines, line => Assert.Matches("^\"[^\"]*\"(,\"[^\"]*\")+$", line));
        }

        [Fact]
        public void CsvExportAtBothReportLevels()
        {
            var browser = new Browser();
            AssertCsv(browser, false, "United States [2025 Q4].csv", 2);
            // geographyId=4 moves the session to the New York level, whose three-level path then
            // appears in the report-level file name.
            browser.Post("/App/SetGeographyCriteria", "geographyId=4");
            AssertCsv(browser, true, "United States-Northeast-New York [2025 Q4].csv", 2);
        }

        [Fact]
        public void SetGeographyCriteriaMovesTheSession()
        {
            var browser = new Browser();
            browser.Post("/App/SetGeographyCriteria", "geographyId=6");
            Assert.Equal("true", browser.Get("/App/GetIsLowestGeogLevel"));
            Assert.Equal("United States > West > California", Browser.Between(browser.Get("/Exhibit/Obretec"), "crumbs"));
            // On a lowest-level geography the brand logo list has entries, each with name, image
            // path and BrandId.
            Assert.Contains("\"name\":\"Alpha Motors\",\"image\":\"/Content/themes/apps/ZALVOVEL/images/brand_logos/alpha.png\",\"BrandId\":1", browser.Get("/App/GetBrandLogos"));
            browser.Post("/App/SetGeographyCriteria", "geographyId=3");
            Assert.Equal("false", browser.Get("/App/GetIsLowestGeogLevel"));
            // Moving back up to a non-lowest geography empties the logo list, so logos follow the
            // session's current geography.
            Assert.Equal("[]", browser.Get("/App/GetBrandLogos"));
        }

        [Fact]
        public void RegistrationAndSessionOptionsAnswerJson()
        {
            var browser = new Browser();
            // Post returns the raw body, so key order and number formatting must match exactly;
            // flags such as timeoutActive are strings, not JSON booleans.
            Assert.Equal("{\"BrandId\":1,\"AppModuleId\":7}", browser.Post("/App/GetMappingRegistrationData"));
            Assert.Equal("{\"timeoutActive\":\"true\",\"showCountdown\":\"true\",\"interval\":1140000,\"keepAlive\":\"false\",\"hbInterval\":300000,\"extendUrl\":\"/App/GetIsLowestGeogLevel\",\"logoffUrl\":\"/App/LogOff\"}",
                browser.Post("/App/GetSessionOptions"));
        }

        [Fact]
        public void PartialsAnswerWithoutTheLayout()
        {
            var browser = new Browser();
            Assert.Contains("id=\"help\"", browser.Get("/App/Help"));
            Assert.Contains("id=\"mapWidget\"", browser.Get("/Exhibit/GetMap"));
            Assert.Contains("data-lowest-level=\"true\"", browser.Get("/Exhibit/GetReport?Model=true"));
            Assert.Contains("/App/LogOff", browser.Get("/Exhibit/GetHeader"));
            string menu = browser.Get("/Exhibit/GetMenu");
            Assert.Contains("/Admin/ClickAnalysis", menu);
            // A partial comes without the layout, shown by the absence of an html tag.
            Assert.DoesNotContain("<html", menu);
            // A profile whose only group is Reader gets a menu with no admin links.
            Assert.DoesNotContain("/Admin/", new Browser("User-Profile-Groups: cn=Reader,ou=groups").Get("/Exhibit/GetMenu"));
        }

        [Fact]
        public void LogOffEndsTheSession()
        {
            var browser = new Browser();
            browser.Post("/App/SetGeographyCriteria", "geographyId=4");
            // Send is used because LogOff answers 302, which Get would reject.
            HttpResponseMessage response = browser.Send(HttpMethod.Get, "/App/LogOff");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal("http://localhost/openam/UI/Logout?goto=http://localhost/", response.Headers.Location.OriginalString);
            // The same cookie jar now reads a non-lowest geography again, so the session moved to
            // geography 4 is gone and a new one starts from the default profile.
            Assert.Equal("false", browser.Get("/App/GetIsLowestGeogLevel"));

            // For an XMLHttpRequest the action answers 200 with a script that replaces the window
            // location with the logout address instead of redirecting.
            Assert.Equal("window['location'].replace('http://localhost/openam/UI/Logout?goto=http://localhost/')",
                browser.Get("/App/LogOff", "X-Requested-With: XMLHttpRequest"));
        }

        [Fact]
        public void VisitsAreLoggedAndShownPerUserAndExhibit()
        {
            // A fresh Guid in the UID keeps this visitor's rows apart from visits logged by other
            // tests or earlier runs.
            string uid = "visitor-" + Guid.NewGuid().ToString("N");
            var visitor = new Browser("User-Profile-UID: " + uid);
            visitor.Get("/Exhibit/Obretec");
            visitor.Get("/Exhibit/Obretec");
            visitor.Get("/Admin/UserAudit");

            // The report is read from a separate session on the default profile, which sees other
            // users' visits.
            string report = new Browser().Get("/Admin/ClickAnalysis");
            Assert.Equal("United States", Regex.Match(report, "<p id=\"geography\">(.*?)</p>").Groups[1].Value);
            // Each matching row becomes its four captured cells joined by "|"; Skip(1) drops group
            // 0, the whole match. Two Obretec visits give "1|Market Share|United States|2".
            var rows = Regex.Matches(report, "<tr><td>" + uid + "</td><td>(\\d+)</td><td>(.*?)</td><td>(.*?)</td><td>(\\d+)</td></tr>")
                .Cast<Match>().Select(m => string.Join("|", m.Groups.Cast<Group>().Skip(1).Select(g => g.Value))).ToList();
            // Both views of one exhibit are counted in a single row; the expected order is the
            // report's own row order.
            Assert.Equal(new[] { "1|Market Share|United States|2", "1|User Audit|United States|1" }, rows);
        }

        [Fact]
        public void UploadSavesPngImagesOnly()
        {
            var browser = new Browser();
            Assert.Contains("multipart/form-data", browser.Get("/Admin/UploadBrandImages"));

            // A unique prefix lets the test find exactly its own files in the shared logo folder.
            string name = "logo-" + Guid.NewGuid().ToString("N");
            var form = new MultipartFormDataContent();
            // Two PNG names, one with an upper-case extension, and one text file, all in the same
            // form field, logos.
            foreach (var file in new[] { Tuple.Create(name + "-1.png", "image/png"), Tuple.Create(name + "-2.PNG", "image/png"), Tuple.Create(name + ".txt", "text/plain") })
            {
                // Every part has the same four-byte body; only its name and content type differ.
                var content = new ByteArrayContent(new byte[] { 0x89, 0x50, 0x4E, 0x47 });
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.Item2);
                form.Add(content, "logos", file.Item1);
            }
            HttpResponseMessage response = browser.Send(HttpMethod.Post, "/Admin/UploadBrandImages", form);
            // "2 files saved" means the text file was refused and the .PNG extension was accepted
            // regardless of case.
            Assert.Contains("<p id=\"saved\">2 files saved.</p>", response.Content.ReadAsStringAsync().Result);

            // The saved files are looked up in the web project's logo folder on disk, four levels
            // above the test binaries, so the site must run from that checkout.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../ZALVOVEL.Web/Content/themes/apps/ZALVOVEL/images/brand_logos");
            string[] saved = Directory.GetFiles(folder, name + "*").Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { name + "-1.png", name + "-2.PNG" }, saved);
            // Removes the saved files so repeated runs do not leave them behind.
            foreach (string file in saved) File.Delete(Path.Combine(folder, file));
        }

        [Fact]
        public void AdminPagesAnswerAdminsAndRefuseOthers()
        {
            var admin = new Browser();
            Assert.Contains("User Audit", admin.Get("/Admin/UserAudit"));
            HttpResponseMessage management = admin.Send(HttpMethod.Get, "/Admin/UserManagement");
            // UserManagement answers a redirect to a separate utility address; only Location is
            // checked.
            Assert.Equal("http://localhost/utility/usm", management.Headers.Location.OriginalString);

            // Groups are separated by "|"; with these two groups the admin page answers 401 rather
            // than a page or redirect.
            var reader = new Browser("User-Profile-Groups: cn=Reader,ou=groups,dc=com|cn=User Management_Regular User,ou=groups");
            Assert.Equal(HttpStatusCode.Unauthorized, reader.Send(HttpMethod.Get, "/Admin/ClickAnalysis").StatusCode);
        }

        [Fact]
        public void UnknownActionRedirectsToTheErrorPage()
        {
            var browser = new Browser();
            HttpResponseMessage response = browser.Send(HttpMethod.Get, "/Exhibit/NoSuchPage");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // Unknown actions redirect to the relative path /Error, which itself answers 200 with
            // the error page.
            Assert.Equal("/Error", response.Headers.Location.OriginalString);
            Assert.Contains("<h1>Error</h1>", browser.Get("/Error"));
        }
    }
}
