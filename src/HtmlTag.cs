using System;
using System.Collections.Generic;
using System.Text;
using HtmlAgilityPack;

namespace dalretix
{
    /// <summary>
    /// One element of a page: its opening tag's attributes and its inner markup as written.
    /// Parsing is done by HtmlAgilityPack.
    /// </summary>
    public class HtmlTag
    {
        private HtmlNode node;

        private HtmlTag(HtmlNode node)
        {
            this.node = node;
            // Cut from the parsed text up to the closing tag: HtmlAgilityPack's InnerHtml
            // rewrites tags such as <img ... />.
            HtmlNode end = node.EndNode;
            InnerHTML = end != null && end != node
                ? node.OwnerDocument.Text.Substring(node.InnerStartIndex, end.OuterStartIndex - node.InnerStartIndex)
                : node.InnerHtml;
        }

        // The inner markup; searches on this tag run over its current value.
        public string InnerHTML { get; set; }

        //下载网页,失败时返回空串(GetWebContent已记录日志)
        public static string GetHtml(string url, string charset)
        {
            return Collect.GetWebContent(url, Encoding.GetEncoding(charset));
        }

        //查找名为tagName且属性attrName的值为attrValue的全部元素,按文档顺序
        public static List<HtmlTag> FindTagByAttr(string html, string tagName, string attrName, string attrValue)
        {
            List<HtmlTag> tags = new List<HtmlTag>();
            foreach (HtmlNode n in Parse(html).Descendants(tagName))
            {
                if (n.GetAttributeValue(attrName, null) == attrValue)
                {
                    tags.Add(new HtmlTag(n));
                }
            }
            return tags;
        }

        public List<HtmlTag> FindTagByAttr(string tagName, string attrName, string attrValue)
        {
            return FindTagByAttr(InnerHTML, tagName, attrName, attrValue);
        }

        public List<HtmlTag> FindTag(string tagName)
        {
            List<HtmlTag> tags = new List<HtmlTag>();
            foreach (HtmlNode n in Parse(InnerHTML).Descendants(tagName))
            {
                tags.Add(new HtmlTag(n));
            }
            return tags;
        }

        public string GetAttribute(string name)
        {
            return node.GetAttributeValue(name, null);
        }

        private static HtmlNode Parse(string html)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);
            return doc.DocumentNode;
        }
    }
}
