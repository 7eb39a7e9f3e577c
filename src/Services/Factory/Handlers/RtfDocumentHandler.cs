using PdfiumViewer;

namespace CalveRel.Services.Factory.Handlers;

/// <summary>
/// Exibe arquivos RTF em um RichTextBox somente leitura.
/// </summary>
public class RtfDocumentHandler : IDocumentHandler
{
    public Control Load(string path, bool disableLinks, out string content, out IReadOnlyList<string> links,
        out PdfRenderer? pdfRenderer)
    {
        // DetectUrls lets the form's LinkClicked handler receive the addresses in the text.
        var rtb = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, DetectUrls = true };
        rtb.LoadFile(path, RichTextBoxStreamType.RichText);

        content = rtb.Text;
        links = PdfLinkExtractor.ExtractLinksFromText(content);
        pdfRenderer = null;
        return rtb;
    }
}
