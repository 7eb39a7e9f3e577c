using PdfiumViewer;

namespace CalveRel.Services.Factory.Handlers;

/// <summary>
/// Exibe arquivos PDF. Com usePdfRenderer, o documento inteiro vai para um PdfRenderer; sem ele
/// (arquivos grandes), o handler mostra uma página por vez e lê apenas os links dessa página.
/// </summary>
public class PdfDocumentHandler(bool usePdfRenderer) : IDocumentHandler
{
    private readonly Panel view = new() { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.Gray };

    private readonly PictureBox pageBox = new() { SizeMode = PictureBoxSizeMode.AutoSize };

    private PdfDocument? document;

    private string path = string.Empty;

    public int PageCount => document?.PageCount ?? 0;

    /// <summary>
    /// Página exibida, a partir de 0.
    /// </summary>
    public int CurrentPage { get; private set; }

    /// <summary>
    /// Links da página exibida.
    /// </summary>
    public IReadOnlyList<string> CurrentLinks { get; private set; } = Array.Empty<string>();

    public Control Load(string path, bool disableLinks, out string content, out IReadOnlyList<string> links,
        out PdfRenderer? pdfRenderer)
    {
        this.path = path;
        document = PdfDocument.Load(path);

        if (usePdfRenderer)
        {
            pdfRenderer = new PdfRenderer { Dock = DockStyle.Fill };
            pdfRenderer.Load(document);
            content = PdfLinkExtractor.ExtractText(path);
            links = PdfLinkExtractor.ExtractAnnotations(path)
                .Concat(PdfLinkExtractor.ExtractLinksFromText(content)).Distinct().ToList();
            return pdfRenderer;
        }

        pdfRenderer = null;
        content = string.Empty;
        links = Array.Empty<string>();
        view.Controls.Add(pageBox);
        RenderPage(0, true);
        return view;
    }

    public void GoToFirstPage() => RenderPage(0, false);

    public void PreviousPage() => RenderPage(CurrentPage - 1, false);

    public void NextPage() => RenderPage(CurrentPage + 1, false);

    public void GoToLastPage() => RenderPage(PageCount - 1, false);

    // Shows a page (0-based) kept inside the document; without force, the page already shown is
    // not drawn again.
    private void RenderPage(int pageIndex, bool force)
    {
        if (document == null)
            return;

        pageIndex = Math.Max(0, Math.Min(pageIndex, PageCount - 1));
        if (pageIndex == CurrentPage && !force)
            return;

        CurrentPage = pageIndex;
        pageBox.Image?.Dispose();
        pageBox.Image = document.Render(pageIndex, 96);
        view.AutoScrollPosition = Point.Empty;
        CurrentLinks = PdfLinkExtractor.ExtractLinksFromPage(path, pageIndex);
    }
}
