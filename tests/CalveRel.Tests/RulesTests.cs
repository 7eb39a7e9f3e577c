using System.Xml;
using CalveRel.Services;
using CalveRel.Utils;

namespace CalveRel.Tests;

/// <summary>
/// The rules the viewing and printing jobs rest on.
/// </summary>
public class RulesTests
{
    [Fact]
    public void XmlTreeBuilder_TakesTheUrlAttributeFirstAndFlattensTextElements()
    {
        var xml = new XmlDocument();
        xml.LoadXml("<r><a alt=\"https://example.com/alt\" url=\"https://example.com/url\"/>" +
                    "<b k=\"v\" site=\"ver https://example.com/attr).\">https://example.com/texto</b>" +
                    "<c>veja https://example.com/c, já</c><d><e>1</e></d></r>");
        var root = new TreeNode("r");
        XmlTreeBuilder.AddXmlNode(xml.DocumentElement, root);

        var nodes = root.Nodes.Cast<TreeNode>().ToList();
        // The url attribute wins over other attributes; otherwise the first link in an attribute,
        // then in the text, is taken without trailing punctuation. An element with child elements
        // gets no tag.
        Assert.Equal(
            ["https://example.com/url", "https://example.com/attr", "https://example.com/c", null],
            nodes.Select(n => n.Tag as string));
        Assert.Equal(
            "a [alt=\"https://example.com/alt\" url=\"https://example.com/url\"]\n" +
            "b [k=\"v\" site=\"ver https://example.com/attr).\"]: https://example.com/texto\n" +
            "c: veja https://example.com/c, já\n" +
            "d\n  e: 1\n",
            XmlTreeBuilder.TreeToString(root.Nodes).Replace(Environment.NewLine, "\n"));
    }

    [Fact]
    public void PrinterHelper_KnowsRedirectedPrinters()
    {
        // A name counts as redirected only when the English or Portuguese word is followed by a
        // number in parentheses, with or without spaces.
        Assert.True(PrinterHelper.IsRdpPrinter("HP LaserJet (redirected 2)"));
        Assert.True(PrinterHelper.IsRdpPrinter("Epson (redirecionado 12)"));
        Assert.True(PrinterHelper.IsRdpPrinter("Escritorio(redirected3)"));
        Assert.False(PrinterHelper.IsRdpPrinter("PDF"));
        Assert.False(PrinterHelper.IsRdpPrinter("redirected printer"));
    }

    [Fact]
    public void LinksInText_LoseTrailingPunctuationAndRepeats()
    {
        // Links keep the order they are first seen in; trailing ')', '.' and ',' are cut and
        // repeats are dropped.
        Assert.Equal(["https://example.com/a", "http://example.com/b"],
            PdfLinkExtractor.ExtractLinksFromText("Veja (https://example.com/a). Ou http://example.com/b, https://example.com/a"));
    }
}
