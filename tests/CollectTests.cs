/*
 * Each helper gets a small literal page, and the test compares its result with the exact strings,
 * in exact order, that it must return. Page has one link twice, so the tests show whether repeats
 * are dropped and whether order follows the page or a sort. The last two tests check that a CJRL
 * survives BinaryFormatter with every field intact, and that User.checkHtml turns single quotes
 * into double ones.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace dalretix.Tests
{
    // Cutting text out of HTML: Collect's regex and tag helpers; User.checkHtml and CJRL.
    public class CollectTests
    {
        /// <summary>
        /// The b.htm link comes twice and before a.htm, so two results with a.htm first show that
        /// repeats are dropped and the results are sorted.
        /// </summary>
        private const string Page =
            "<ul><li><a href=\"b.htm\">B</a></li><li><a href=\"a.htm\">A</a></li><li><a href=\"b.htm\">B</a></li></ul>";

        [Fact]
        public void GetMatchesStr_WithRegex_ReturnsDistinctWholeMatchesSorted()
        {
            ArrayList al = Collect.GetMatchesStr(Page, "<a[^>]*>");
            Assert.Equal(new object[] { "<a href=\"a.htm\">", "<a href=\"b.htm\">" }, al.ToArray());
        }

        [Fact]
        public void GetMatchesStr_WithLengths_TrimsEachMatchDropsRepeatsAndKeepsDocumentOrder()
        {
            // With 4 and 5, each "<li>...</li>" match loses its first 4 characters ("<li>") and
            // its last 5 ("</li>"). The second b.htm item is then a repeat and is dropped, and
            // first-seen order is kept.
            ArrayList al = Collect.GetMatchesStr(Page, "<li>.*?</li>", 4, 5);
            Assert.Equal(new object[] { "<a href=\"b.htm\">B</a>", "<a href=\"a.htm\">A</a>" }, al.ToArray());
        }

        [Fact]
        public void GetMatchesStrs_AndFirstSection_CutBetweenTags()
        {
            string html = "<p>one</p><h1 id=\"t\">two</h1><p>three</p>";
            Assert.Equal(new object[] { "one", "three" }, Collect.GetMatchesStrs(html, "<p>", "</p>").ToArray());
            Assert.Equal("two", Collect.GetMatchesStr(html, "<h1 id=\"t\">", "</h1>"));
            // A start tag that never occurs gives an empty string.
            Assert.Equal("", Collect.GetMatchesStr(html, "<td>", "</td>"));
            // A start tag without its '>' skips the attributes that follow it in the page.
            Assert.Equal(new object[] { "href=\"a.htm\">A" }, Collect.GetMatchesStrs("<li><a href=\"a.htm\">A</a></li>", "<a ", "</a>").ToArray());
        }

        [Fact]
        public void GetMatchesUrls_AndGetMatchesUrl_FindLinks()
        {
            Assert.Equal(new object[] { "href=\"a.htm\"", "href=\"b.htm\"" }, Collect.GetMatchesUrls(Page).ToArray());
            // GetMatchesUrls gives whole href attributes, sorted and without repeats.
            // GetMatchesUrl gives only the address of the first link.
            Assert.Equal("b.htm", Collect.GetMatchesUrl(Page));
            Assert.Equal("", Collect.GetMatchesUrl("<p>no link</p>"));
        }

        [Fact]
        public void GetSubStr_CutsBetweenTags_TakesTheRestWithoutEndTag_AndKeepsTextWithoutStartTag()
        {
            string text = "<head>x</head><BODY>content</body>";
            // "<body>" finds "<BODY>", so the start tag is matched without regard to case.
            Assert.Equal("content", Collect.GetSubStr(text, "<body>", "</body>"));
            // With no end tag the cut runs to the end of the text. An empty start tag cuts from
            // the beginning, and a start tag that is not found returns the whole text unchanged.
            Assert.Equal("content</body>", Collect.GetSubStr(text, "<body>", "<missing>"));
            Assert.Equal("<head>x", Collect.GetSubStr(text, "", "</head>"));
            Assert.Equal(text, Collect.GetSubStr(text, "<missing>", "</body>"));
        }

        [Fact]
        public void Delstr_RemovesTagsFromTheStart_KeepingOrDroppingTheirText()
        {
            string html = "<div class='x'>one</div> two <div>three</div>";
            Assert.Equal("one two three", Collect.delstr(html, "div", false));
            // With true, the text inside each removed div goes too, so only " two " is left.
            Assert.Equal(" two ", Collect.delstr(html, "div", true));
            // A self-closing tag goes only when its own name is given, and an iframe with no
            // closing tag stays.
            Assert.Equal("a<td />b", Collect.delstr("a<td />b", "div", true));
            Assert.Equal("ab", Collect.delstr("a<td />b", "td", true));
            Assert.Equal("plain", Collect.delstr("plain", "div", false));
            Assert.Equal("ab<iframe src='x'>c", Collect.delstr("ab<iframe src='x'>c", "iframe", true));
        }

        [Fact]
        public void CJRL_SurvivesSerialization()
        {
            CJRL entry = new CJRL(7, new DateTime(2026, 12, 4, 21, 30, 0), "美元", "高", "15万", "18万", "22万", true);
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, entry);
            stream.Position = 0;
            CJRL copy = (CJRL)new BinaryFormatter().Deserialize(stream);
            // Every field of the copy is compared by value, so a field that is not serialized
            // would show up here as its default.
            Assert.Equal(new object[] { 7, entry.CreateDate, "美元", "高", "15万", "18万", "22万", true },
                new object[] { copy.FinanceId, copy.CreateDate, copy.Efect, copy.important, copy.PreValue, copy.TestValue, copy.ResultValue, copy.States });
        }

        [Fact]
        public void CheckHtml_ReplacesSingleQuotes()
        {
            Assert.Equal("say \"hi\"", new User().checkHtml("say 'hi'"));
        }
    }
}
