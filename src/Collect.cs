/*
 * Downloads web pages as text and cuts pieces out of them, either by regex match or by plain index
 * search between a start marker and an end marker. GetWebContent is the one download point.
 * GetWebText, GetWebTexts, GetWebText2 and GetFyNews fetch through it as UTF-8, then pass the page
 * to the GetMatchesStr overloads or to index slicing. delstr strips tags or whole elements from
 * the result. GetFyNews combines these and follows next-page links recursively to join a
 * multi-page article. Every method is static and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Collections;
using System.Web;
using System.Text.RegularExpressions;

namespace dalretix
{
    public class Collect
    {

        //从完整文件名url所标识的资源抓数据;使用encoding解编码
        public static string GetWebContent(string Url, System.Text.Encoding encoding)
        {
            string strResult = "";
            try
            {
                // Each call gets a fresh, empty cookie container, so no cookies carry over between
                // downloads.
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(Url);
                myReq.Timeout = 30000;

                myReq.Headers.Set("Pragma", "no-cache");
                // Define a cookie container.
                myReq.CookieContainer = new CookieContainer();
                // No credentials: the process account's are not offered to the sites and links fetched.
                myReq.Credentials = null;
                myReq.Referer = Url;
                myReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                // The body is decoded with the caller's encoding unless a byte order mark says
                // otherwise; the response's charset header is not read.
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();
                Stream myStream = HttpWResp.GetResponseStream();
                StreamReader sr = new StreamReader(myStream, encoding);
                strResult = sr.ReadToEnd();
                myStream.Close();
                sr.Close();
                myStream = null;
                sr = null;

            }
            catch (Exception e)
            {
                // Any failure, including a 30-second timeout, is logged with the URL and becomes
                // "", so callers never see an exception.
                LocalData.wlogMsg("GetWebContent_方法下载网页异常___" + e.Message + "---" + Url, "系统提示");
                return "";
            }

            return strResult;
        }

        //从写好的网页文件HtmlCode中,匹配出指定模式strRegex的,超链接url标识
        public static ArrayList GetMatchesStr(string htmlCode, String strRegex)
        {
            //定义
            ArrayList al = new ArrayList();

            //匹配每条连接_Url标识
            Regex r = new Regex(strRegex, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // Matching ignores case. A match is kept only if its full text is not already stored,
            // which is checked by a linear scan of the list.
            MatchCollection m = r.Matches(htmlCode);
            for (int i = 0; i < m.Count; i++)
            {
                bool rep = false;
                string strOuter = m[i].ToString();

                foreach (string str in al)
                {
                    if (strOuter == str)
                    {
                        rep = true;
                        break;
                    }
                }


                //遇到新连接，添加
                if (rep == false)
                {
                    al.Add(strOuter);
                }//if(rep==false)...

            }//for(int i=0;i<m.Count;i++)...   

            //Arraylist排序
            al.Sort();
            // Sorting uses the default comparer, so page order is lost: matches "b", "a", "b" give
            // ["a", "b"].
            return al;
        }

        //按指定模式进行查找
        public static ArrayList GetMatchesStr(string htmlCode, String strRegex, int StartLen, int EndLen)
        {
            //定义
            ArrayList al = new ArrayList();

            //匹配每条连接_Url标识
            Regex r = new Regex(strRegex, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // Duplicates are dropped by their trimmed text, the form that is stored.
            MatchCollection m = r.Matches(htmlCode);
            for (int i = 0; i < m.Count; i++)
            {
                bool rep = false;
                string strOuter = m[i].ToString();
                // With StartLen 3 and EndLen 4, "<b>x</b>" becomes "x". Unlike the two-argument
                // overload, these results stay in page order and are not sorted.
                strOuter = strOuter.Remove(0, StartLen);
                strOuter = strOuter.Remove(strOuter.Length - EndLen);

                foreach (string str in al)
                {
                    if (strOuter == str)
                    {
                        rep = true;
                        break;
                    }
                }


                //遇到新连接，添加
                if (rep == false)
                {
                    al.Add(strOuter);
                }//if(rep==false)...

            }//for(int i=0;i<m.Count;i++)...   


            return al;
        }

        private static string replaceStr(string str)
        {
            return str.Replace(">", "[^>]");
        }

        //取网页中包含的所有超链接区域,[<a ]和[</a>]中间的内容
        public static ArrayList GetMatchesStrs(string htmlCode, string strStartTag, string strEndTag)
        {
            // The pattern is start tag, then the shortest run of text to the end tag, so a start
            // tag given without its '>' (such as "<a ") keeps the rest of the opening tag in the
            // result. The tags are used as regex text, so characters such as '(' or '.' inside
            // them carry regex meaning.
            return GetMatchesStr(htmlCode, strStartTag + ".*?" + strEndTag, strStartTag.Length, strEndTag.Length);
        }

        public static string GetMatchesStr(string htmlCode, string strStartTag, string strEndTag)
        {
            // Returns only the first distinct match in page order, or "" when nothing matches.
            ArrayList arr = GetMatchesStr(htmlCode, strStartTag + ".*?" + strEndTag, strStartTag.Length, strEndTag.Length);
            if (arr.Count > 0)
            {
                return arr[0].ToString();
            }
            return "";
        }

        //取网页中包含的所有超链接Url
        public static ArrayList GetMatchesUrls(string htmlCode)
        {
            // The pattern needs a quote or whitespace right after "=", then quote-free text, then
            // a closing quote. The list holds whole matches such as href="a.htm", deduplicated and
            // sorted, not the captured group.
            return GetMatchesStr(htmlCode, "href\\s*=\\s*(?:[\\'\\\"\\s](?<1>[^\\\"\\']*)[\\'\\\"])");
        }

        public static string GetMatchesUrl(string htmlCode)
        {
            // Trimming 6 characters from the front and 1 from the end turns href="a.htm" into
            // a.htm. The 6 counts on there being no spaces around '='.
            ArrayList arr = GetMatchesStr(htmlCode, "href\\s*=\\s*(?:[\\'\\\"\\s](?<1>[^\\\"\\']*)[\\'\\\"])", 6, 1);
            if (arr.Count > 0)
            {
                return arr[0].ToString();
            }
            return "";
        }

        //从url抓取从标签StartTag到标签EndTag中所有HTML代码
        public static string GetWebText(string Url, string strStartTag, string strEndTag)
        {
            //定义编码格式
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("utf-8");
            //抓取Web至文本
            string strPage = GetWebContent(Url, encoding);
            //清除换行符与制表符
            strPage = strPage.Replace("\r\n", "");

            //调用
            ArrayList textArr = GetMatchesStrs(strPage, strStartTag, strEndTag);

            //返回值
            string retVal = "";
            // '.' in the pattern does not cross '\n', so markers split only by "\r\n" can pair up
            // only because of the removal above. The pieces are joined in page order with no
            // separator.
            for (int i = 0; i < textArr.Count; i++)
            {
                retVal += textArr[i];
            }
            return retVal;
        }

        //从url抓取从标签StartTag到标签EndTag中所有HTML代码
        public static ArrayList GetWebTexts(string Url, string strStartTag, string strEndTag)
        {
            //定义编码格式
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("utf-8");
            //抓取Web至文本
            string strPage = GetWebContent(Url, encoding);

            //调用
            ArrayList textArr = GetMatchesStrs(strPage, strStartTag, strEndTag);
            // Line breaks are kept here, so a start marker and an end marker on different lines
            // never form a match.
            return textArr;
        }

        //从网页中某一文本中取出strStartTag到strEndTag之间的字符串
        public static string GetSubStr(string Text, string strStartTag, string strEndTag)
        {
            string retVal = Text;
            try
            {
                int startLen = strStartTag.Length;

                // Only the text is lowered, so the markers must be given in lower case. An empty
                // start marker means position 0. A missing one gives -1, which makes the next
                // IndexOf throw, and the catch then returns Text unchanged.
                int startIndex = retVal.ToLower().IndexOf(strStartTag);
                if (strStartTag == "")
                {
                    startIndex = 0;
                }

                int endIndex = retVal.ToLower().IndexOf(strEndTag, startIndex);

                if (endIndex <= startIndex + startLen)//防止strEndTag为\0时,应该取到向后全部
                {
                    retVal = retVal.Substring(startIndex + startLen);
                }
                else
                {
                    // For "ab<p>xyz</p>" with "<p>" and "</p>": startIndex is 2, startLen 3 and
                    // endIndex 8, so Substring(5, 3) gives "xyz".
                    retVal = retVal.Substring(startIndex + startLen, endIndex - (startIndex + startLen));
                }
            }
            catch
            {
                return Text;
            }

            return retVal;
        }

        //抓取从标签StartTag到标签EndTag中指定的内容
        public static string GetWebText2(string Url, string strStartTag, string strEndTag)
        {
            //定义编码格式
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("utf-8");
            //抓取Web至文本
            string strPage = GetWebContent(Url, encoding);
            //清除换行符与制表符
            strPage = strPage.Replace("\r\n", "");

            int startLen = strStartTag.Length;

            // This search is case-sensitive, unlike GetSubStr.
            int startIndex = strPage.IndexOf(strStartTag);
            int endIndex = strPage.IndexOf(strEndTag, Math.Max(startIndex, 0));

            // The slice is taken only when the start marker lies past position 0 and the end
            // marker follows it. Otherwise the whole page, minus "\r\n", is returned.
            if (startIndex > 0 && endIndex >= startIndex + startLen)
            {
                strPage = strPage.Substring(startIndex + startLen, endIndex - (startIndex + startLen));//得到StrStartTag到StrEndTag之间的字符串
            }


            return strPage;
        }

        // 删除网页中的连接和表格字段
        public static string delstr(string text, string start, bool DelText)
        {
            int texti = 0;
            int starti = ("<" + start).Length;
            int endi = ("</" + start + ">").Length;
            // Only the text is lowered, so start must be lower case. When nothing matches, the
            // text is returned as is.
            int index = text.ToLower().IndexOf("<" + start);

            if (index < 0)
            {
                return text;
            }

            do
            {
                if (DelText == true)
                {
                    texti = text.ToLower().IndexOf("</" + start + ">", index + starti);
                    endi = ("</" + start + ">").Length;

                    if (texti <= 0)//i<0的情况主要是表格中出现的如：<td />
                    {
                        texti = text.ToLower().IndexOf("/>", index + starti);
                        endi = 2;
                    }

                    // No end of the element anywhere after it: nothing further can be removed.
                    if (texti < 0)
                    {
                        break;
                    }

                    // With "iframe", the text "x<iframe src=1></iframe>y" becomes "xy".
                    text = text.Remove(index, texti - index + endi);//表格内容全部被删除
                }
                else
                {
                    texti = text.ToLower().IndexOf(">", index + starti);
                    // Keeps the inner text: for "x<a href=1>y</a>z" with "a", removing through the
                    // '>' gives "xy</a>z", then the first "</a>" is removed, giving "xyz".
                    text = text.Remove(index, texti - index + 1);//">"被删除
                    texti = text.ToLower().IndexOf("</" + start + ">", index);
                    endi = ("</" + start + ">").Length;

                    if (texti >= 0)
                    {
                        text = text.Remove(texti, endi);
                    }//"</"+start+">"
                }

                // The search restarts at the removal point, because text before it is already
                // handled. The loop ends when no further tag is found.
                index = text.ToLower().IndexOf("<" + start, index);
            } while (index >= 0);

            return text;
        }

        public static string GetFyNews(string url, out string title, out string author)
        {
            string webStr = GetWebText2(url, "<body>", "</body>");
            title = GetMatchesStr(webStr, "<h1 id=\"h1title\">", "</h1>");
            author = GetMatchesStr(webStr, "来源:", "作者");
            string content = GetSubStr(webStr, @"<div id=""content", @"<!-- 广告位：index-搜索-top -->");
            // The start marker ends inside the div's opening tag, so everything up to and
            // including its first '>' is dropped.
            content = content.Remove(0, content.IndexOf('>') + 1);
            // When the headline marker is present, the content is re-cut from the body between
            // that marker and the first "<br", and no next page is followed.
            if (content.IndexOf("<!--新闻标题-->") > 0)
            {
                content = GetSubStr(webStr, @"<!--新闻标题-->", "<br");
                content = delstr(content, @"a", false);
                content = delstr(content, @"iframe", true);
                content = delstr(content, @"div", false);
            }
            else
            {
                //处理多页  多个文件拼接
                int nextPageIndex = content.ToLower().IndexOf("title=\"下一页\"");
                string nextUrl = "";
                if (nextPageIndex > 0)
                {
                    int nextPageUrlIndex = content.ToLower().LastIndexOf("href=", nextPageIndex);
                    // For href="p2.html" title="下一页" with href at 0 and title at 15, Substring(6,
                    // 15 - 0 - 8) yields p2.html. Exactly one quote and one space must separate
                    // the URL from title.
                    nextUrl = content.Substring(nextPageUrlIndex + 6, nextPageIndex - nextPageUrlIndex - 8);
                }

                // Keeps everything before the red-text marker, which is found case-insensitively
                // because both the text and the marker are lowered. Without that marker the
                // content stays whole.
                content = GetSubStr(content, "", "<P><STRONG><FONT color=#ff0000>".ToLower());
                // Links are unwrapped with their text kept, iframes are removed outright, and div
                // tags are stripped from around their contents.
                content = delstr(content, @"a", false);
                content = delstr(content, @"iframe", true);
                content = delstr(content, @"div", false);

                if (nextUrl != "")
                {
                    string nextTitle, nextAuthor;
                    // Each further page's body is appended here; that page's title and author are
                    // discarded.
                    content += GetFyNews(nextUrl, out nextTitle, out nextAuthor);
                }
            }
            return content;
        }

    }
}
