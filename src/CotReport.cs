/*
 * Builds local HTML pages from three pages of one site. Each method downloads its page with
 * HtmlTag.GetHtml and returns at once on an empty result. It then picks the needed div by an
 * attribute and wraps that div's inner HTML in a new document whose stylesheet and script links
 * point into the comment folder under Application.StartupPath. It replaces htmlName with this
 * document by deleting the file and then appending. GetCelueCanKaoData also saves every linked
 * article as a separate page in that folder and points the index links at those copies. Any
 * exception, such as a missing div, is caught and logged through LocalData.wlogMsg instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Windows.Forms;

namespace dalretix
{
    public class GetCelueCanKao
    {
        public static void GetCelueCanKaoData(string htmlName)
        {
            try
            {
                string content;

                content = HtmlTag.GetHtml("http://www.dailyfx.com.hk/techs/copper.html", "utf-8");
                if (string.IsNullOrEmpty(content))
                {
                    return;
                }

                List<HtmlTag> tagResults;

                tagResults = HtmlTag.FindTagByAttr(content, "div", "id", "techsItem");

                // The wrapped page declares UTF-8 to match the download. It loads jQuery before
                // the colorbox plugin scripts that need it.
                string newOut = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd""><html xmlns=""http://www.w3.org/1999/xhtml"" lang=""zh-CN""><head><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />";

                newOut = newOut + "<script src=\"https://ajax.googleapis.com/ajax/libs/jquery/1.7.1/jquery.min.js\"></script>";
                newOut = newOut + "<link rel='stylesheet' type='text/css' href='" + Application.StartupPath + "\\comment\\css\\dfx.css' /> ";
                newOut = newOut + "<link rel='stylesheet' type='text/css' href='" + Application.StartupPath + "\\comment\\css\\colorbox.css' />";
                newOut = newOut + "<script src='" + Application.StartupPath + "\\comment\\colorbox\\jquery.colorbox-min.js'></script>";
                newOut = newOut + "<script src='" + Application.StartupPath + "\\comment\\colorbox\\jquery.colorbox.js'></script>";

                newOut = newOut + "<script>$(document).ready(function(){ $('.k').colorbox({rel:'k'}); });</script>"; //解决IE边框问题
                newOut = newOut + @"<script>$(document).ready(function(){$('.k').colorbox({iframe:true, width:'95%', height:'95%'}); });</script>";//不能解决IE边框问题

                newOut = newOut + "</head>";

                newOut = newOut + @"<body><div id=""techsItem""> ";
                // Every "/img" in the fetched markup gets the site's address put in front of it,
                // so root-relative image paths resolve from a local file.
                newOut = newOut + tagResults[0].InnerHTML.Replace("/img", "http://www.dailyfx.com.hk/img");
                newOut = newOut + "</div></body></html>";

                tagResults[0].InnerHTML = newOut;
                // The link search runs on the tag after its inner HTML has been set to the whole
                // wrapped page.
                List<HtmlTag> links = tagResults[0].FindTag(@"a");
                if (links.Count != 0)
                {
                    for (int i = 0; i < links.Count; i++)
                    {
                        string articleName = links[i].GetAttribute("href");
                        if (!string.IsNullOrEmpty(articleName))
                        {
                            string commentDir = Path.GetFullPath(Application.StartupPath + "\\comment\\");
                            string filePath = Path.GetFullPath(Application.StartupPath + "\\comment\\" + articleName);
                            // Paths are resolved first, so an href such as "../a.html" or an
                            // absolute path, which lands outside the comment folder, is skipped
                            // instead of written.
                            if (!filePath.StartsWith(commentDir, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            if (File.Exists(filePath))
                            {
                                // Deleting first makes the later AppendAllText write a fresh file
                                // rather than add to an older copy.
                                File.Delete(filePath);
                            }
                            string article;
                            // The href is taken as relative to the techs directory on the site.
                            article = HtmlTag.GetHtml("http://www.dailyfx.com.hk/techs/" + articleName, "utf-8");
                            List<HtmlTag> articleDivs;
                            articleDivs = HtmlTag.FindTagByAttr(article, @"div", "class", "article");
                            // Uses the first article div. A page without one (or an empty download)
                            // is skipped, and the other articles and the index are still written.
                            if (articleDivs.Count == 0)
                            {
                                continue;
                            }
                            article = articleDivs[0].InnerHTML;
                            string articleOut = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd""><html xmlns=""http://www.w3.org/1999/xhtml"" lang=""zh-CN""><head><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />";
                            articleOut = articleOut + "<link rel='stylesheet' type='text/css' href='" + Application.StartupPath + "\\comment\\css\\dfx.css' /> ";
                            try
                            {
                                // Removes the last div, from its "<div" up to but not including
                                // the last "</div>". With "<div" at 100 and "</div>" at 180, 80
                                // characters go. If either is missing, or "</div>" comes first,
                                // Remove throws, the error is logged and the article is kept
                                // whole.
                                article = article.Remove(article.LastIndexOf("<div"),
                                     article.LastIndexOf("</div>") - article.LastIndexOf("<div"));
                            }
                            catch (Exception ex)
                            {
                                LocalData.wlogMsg("处理策略参考相关页面中图片内容截图_————" + ex.Message, "系统提示");
                            }
                            articleOut = articleOut + @"</head><body><div class=""article"">" + article + "</div></body></html>";

                            if (!string.IsNullOrEmpty(articleOut))
                            {
                                File.AppendAllText(filePath, articleOut);
                            }

                        }
                    }
                }

                // Every link gets class 'k' and has the local comment folder put before its href,
                // matching the files saved above, so the colorbox handlers open them.
                newOut = newOut.Replace(@"<a href=""", @"<a  class='k' href=""" + Application.StartupPath + "\\comment\\");
                if (File.Exists(htmlName))
                {
                    File.Delete(htmlName);
                }
                File.AppendAllText(htmlName, newOut);
            }
            catch (Exception e)
            {
                LocalData.wlogMsg("GetQihuoEx_方法_期货数据采集————" + e.Message, "系统提示");
            }
        }
    }

    public class GetQihuo
    {
        public static void GetQihuoEx(string htmlName)
        {
            try
            {
                string content;

                content = HtmlTag.GetHtml("http://www.dailyfx.com.hk/cotreport/index.html", "utf-8");
                if (string.IsNullOrEmpty(content))
                {
                    return;
                }

                List<HtmlTag> tagResults;

                tagResults = HtmlTag.FindTagByAttr(content, "div", "id", "contentLeft");
                // Only the first smalltable div inside the first contentLeft div is used. If
                // either is absent, the indexing throws and the catch logs it.
                List<HtmlTag> smallTables = tagResults[0].FindTagByAttr("div", "class", "smalltable");
                string newOut = @"<html><head><meta http-equiv='Content-Type' content='text/html; charset=utf-8' />";
                newOut = newOut + "<link rel='stylesheet' type='text/css' href='" + Application.StartupPath + "\\comment\\css\\dfx.css' />";
                newOut = newOut + @"</head><body><div class='smalltable'> ";
                newOut = newOut + smallTables[0].InnerHTML.Replace("/img", "http://www.dailyfx.com.hk/img");
                newOut = newOut + "</div></body></html>";
                // Only table tags that open with exactly these attributes get the inline 12px font
                // size.
                newOut = newOut.Replace(@"<table width=""100%"" border=""0"" align=""center"" cellpadding=""2""", @"<table style='font-size:12px' width=""100%"" border=""0"" align=""center"" cellpadding=""2""");

                if (File.Exists(htmlName))
                {
                    File.Delete(htmlName);
                }
                File.AppendAllText(htmlName, newOut);
            }
            catch (Exception e)
            {
                LocalData.wlogMsg("GetQihuoEx_方法_期货数据采集" + e.Message, "系统提示");
            }
        }
    }

    public class GetCJSJ
    {
        public static void GetCJSJ_Content(string htmlName)
        {
            try
            {
                string content;

                content = HtmlTag.GetHtml("http://www.dailyfx.com.hk/calendar/index.html", "utf-8");
                if (string.IsNullOrEmpty(content))
                {
                    return;
                }

                List<HtmlTag> tagResults;

                tagResults = HtmlTag.FindTagByAttr(content, "div", "id", "calTable");
                List<HtmlTag> listTables = tagResults[0].FindTagByAttr("div", "class", "listtable");
                string newOut = @"<html><head><meta http-equiv='Content-Type' content='text/html; charset=utf-8' />";
                newOut = newOut + "<link rel='stylesheet' type='text/css' href='" + Application.StartupPath + "\\comment\\css\\dfx.css'/>";
                newOut = newOut + @"</head><body><h2 class='title'style='padding-top:5px;'>财经事件</h2><div class='listtable'> ";
                // At least two listtable divs are needed: the first is shown under the financial
                // events heading and the second under the world holidays heading.
                newOut = newOut + listTables[0].InnerHTML + "<h2 class='title' style='padding-top:5px;'>世界各国假期</h2>" + listTables[1].InnerHTML;
                newOut = newOut + "</div></body></html>";
                newOut = newOut.Replace(@"<table width=""100%"" border=""0"" align=""center"" cellpadding=""2""", @"<table style='font-size:12px' width=""100%"" border=""0"" align=""center"" cellpadding=""2""");

                if (File.Exists(htmlName))
                {
                    File.Delete(htmlName);
                }
                File.AppendAllText(htmlName, newOut);
            }
            catch (Exception e)
            {
                LocalData.wlogMsg("GetQihuoEx_方法_期货数据采集" + e.Message, "系统提示");
            }
        }
    }

}
