/*
 * Fetches pages over HTTP, then checks the exact text the downloaders cut out and the files the
 * three page savers write. LogText, and an offset taken before each call, let a test read only the
 * log lines its own calls wrote. The assembly attribute runs the tests one at a time, because they
 * share log.txt, the saved files beside the program and the process-wide default proxy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dalretix.Tests
{
    // Downloads and page savers through the stand-in site (stubs/site.py), reached through http_proxy.
    public class WebPageTests
    {
        private const string Techs = "http://www.dailyfx.com.hk/techs/copper.html";

        internal static string LogText()
        {
            string log = Path.Combine(Application.StartupPath, "log.txt");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        private static string Saved(string name)
        {
            return Path.Combine(Application.StartupPath, name);
        }

        [Fact]
        public void Downloads_ReturnThePage_AndCutItsText()
        {
            Assert.Contains("<div id=\"techsItem\">", Collect.GetWebContent(Techs, Encoding.UTF8));
            Assert.Equal("铜价周线展望", Collect.GetWebText(Techs, "<a href=\"copper-1.html\">", "</a>"));
            Assert.Equal(new object[] { "铜价周线展望", "铜价日内支撑" },
                Collect.GetWebTexts(Techs, "\">", "</a>").ToArray());
            // GetWebText2 keeps the whitespace between the two tags, here the newlines around
            // "<ul>".
            Assert.Equal("\n<ul>\n", Collect.GetWebText2(Techs, "<div id=\"techsItem\">", "<li>"));
        }

        [Fact]
        public void GetWebContent_OnAPageTheSiteLacks_ReturnsEmptyAndLogs()
        {
            string url = "http://www.dailyfx.com.hk/techs/missing.html";
            int logged = LogText().Length;
            // A page that cannot be fetched gives an empty string instead of an exception, and its
            // address is written to the log.
            Assert.Equal("", Collect.GetWebContent(url, Encoding.UTF8));
            Assert.Contains(url, LogText().Substring(logged));
        }

        [Fact]
        public void GetFyNews_JoinsBothPagesWithoutLinksDivsAndIframes()
        {
            string title, author;
            string content = Collect.GetFyNews("http://news.example.com/2026/gold.html", out title, out author);
            Assert.Equal("金价两周新高", title);
            Assert.Equal("财经日报 ", author);
            // Both pages are joined, with each paragraph ending in a newline, and their links,
            // divs and iframes are gone.
            Assert.Equal("金价周一上涨,黄金升至两周高点。\n分析师预计美联储将放缓加息。\n", content);
        }

        [Fact]
        public void GetQihuoEx_SavesTheFirstSmallTable()
        {
            string file = Saved("qihuo.html");
            GetQihuo.GetQihuoEx(file);
            string html = File.ReadAllText(file);
            // The table's attributes must appear exactly as downloaded, with the single-quoted
            // style first. The img tag keeps its self-closing form.
            Assert.Contains("<table style='font-size:12px' width=\"100%\" border=\"0\" align=\"center\" cellpadding=\"2\"", html);
            Assert.Contains("<img src=\"http://www.dailyfx.com.hk/img/gold.gif\" />黄金", html);
            Assert.EndsWith("</tr>\n</table></div></body></html>", html);
            Assert.DoesNotContain("上周", html);
            Assert.DoesNotContain("导航", html);
        }

        [Fact]
        public void GetCJSJ_Content_SavesEventsThenHolidays()
        {
            string file = Saved("cjsj.html");
            GetCJSJ.GetCJSJ_Content(file);
            string html = File.ReadAllText(file);
            int events = html.IndexOf("美国非农就业人数");
            int heading = html.IndexOf("世界各国假期");
            // The events must come before the holiday heading, and the holiday entry must come
            // after it.
            Assert.InRange(events, 0, heading);
            Assert.True(html.IndexOf("英国 圣诞节") > heading);
            Assert.DoesNotContain("其他", html);
        }

        [Fact]
        public void GetCelueCanKaoData_SavesTheIndexAndEachArticle()
        {
            string file = Saved("celue.html");
            GetCelueCanKao.GetCelueCanKaoData(file);
            string html = File.ReadAllText(file);
            // Each article link in the saved index is rewritten to point to a local copy in the
            // comment folder beside the program.
            Assert.Contains("<a  class='k' href=\"" + Application.StartupPath + "\\comment\\copper-2.html\">铜价日内支撑</a>", html);
            Assert.Contains("<img src=\"http://www.dailyfx.com.hk/img/copper.png\" />", html);
            string article = File.ReadAllText(Path.Combine(Application.StartupPath, "comment", "copper-1.html"));
            Assert.Contains("<div class=\"article\"><h1>铜价周线展望</h1><p>铜价在周线图上守住支撑。</p></div></div>", article);
            Assert.DoesNotContain("分享", article);
        }

        [Fact]
        public void PageSavers_WhenTheDownloadFails_LeaveTheFileAndLog()
        {
            // A proxy on a port that nobody listens on: every download is refused.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system choose a free port. Stopping the listener at once leaves that
            // port closed, so each request through the proxy is refused.
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The old default proxy is kept here and restored in finally, so the tests that follow
            // still reach the site.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://localhost:" + port);
            try
            {
                string file = Saved("old.html");
                File.WriteAllText(file, "old");
                int logged = LogText().Length;
                GetQihuo.GetQihuoEx(file);
                GetCJSJ.GetCJSJ_Content(file);
                GetCelueCanKao.GetCelueCanKaoData(file);
                // All three downloads fail here, and the file must keep its old text, so no saver
                // writes an empty result over it.
                Assert.Equal("old", File.ReadAllText(file));
                string log = LogText().Substring(logged);
                Assert.Contains("cotreport/index.html", log);
                Assert.Contains("calendar/index.html", log);
                Assert.Contains("techs/copper.html", log);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
