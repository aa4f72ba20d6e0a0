// Stand-in for TidyNet (the .NET port of HTML Tidy): the Tidy class and its message counts as FuncLib's
// FLibTidyHtml calls them. Parsing and repair are handed to the package HtmlAgilityPack.

#region using directives

using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;

#endregion

namespace TidyNet
{
    /// <summary>
    /// Cleans HTML: parses it, repairs the tag tree and writes it out well-formed.
    /// </summary>
    public class Tidy
    {
        /// <summary>
        /// Reads UTF-8 HTML from input, writes the cleaned HTML as UTF-8 to output and counts what was found in messages.
        /// Tags that were missing, unexpected or not needed (and are repaired) count as warnings, anything else as errors.
        /// </summary>
        public void Parse(Stream input, Stream output, TidyMessageCollection messages)
        {
            var document = new HtmlDocument { OptionFixNestedTags = true, OptionAutoCloseOnEnd = true };
            document.Load(input, Encoding.UTF8);

            foreach (HtmlParseError error in document.ParseErrors)
            {
                if (error.Code == HtmlParseErrorCode.TagNotClosed || error.Code == HtmlParseErrorCode.TagNotOpened || error.Code == HtmlParseErrorCode.EndTagNotRequired)
                    messages.Warnings++;
                else
                    messages.Errors++;
            }

            // content after an element's end tag that the parser left inside it goes behind the element
            foreach (HtmlNode element in document.DocumentNode.Descendants().ToList())
            {
                HtmlNode end = element.EndNode;
                if (end == null || end.StreamPosition <= element.StreamPosition)
                    continue;
                HtmlNode after = element;
                foreach (HtmlNode node in element.Descendants().Where(n => n.StreamPosition > end.StreamPosition && n.ParentNode.StreamPosition <= end.StreamPosition).ToList())
                {
                    node.Remove();
                    after = after.ParentNode.InsertAfter(node, after);
                }
            }

            using (var writer = new StreamWriter(output, new UTF8Encoding(false), 4096, true))
            {
                foreach (HtmlNode node in document.DocumentNode.ChildNodes)
                    WriteNode(node, writer);
            }
        }

        /// <summary>
        /// Writes a node with every element closed and every attribute value quoted.
        /// </summary>
        private static void WriteNode(HtmlNode node, TextWriter writer)
        {
            if (node.NodeType != HtmlNodeType.Element)
            {
                writer.Write(node.OuterHtml);
                return;
            }
            writer.Write("<" + node.Name);
            foreach (HtmlAttribute attribute in node.Attributes)
                writer.Write(" " + attribute.Name + "=\"" + attribute.Value.Replace("\"", "&quot;") + "\"");
            if (HtmlNode.IsEmptyElement(node.Name))
            {
                writer.Write(" />");
                return;
            }
            writer.Write(">");
            foreach (HtmlNode child in node.ChildNodes)
                WriteNode(child, writer);
            writer.Write("</" + node.Name + ">");
        }
    }

    /// <summary>
    /// The counts of errors and warnings that Tidy.Parse found.
    /// </summary>
    public class TidyMessageCollection
    {
        public int Errors { get; internal set; }

        public int Warnings { get; internal set; }
    }
}
