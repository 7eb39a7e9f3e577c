using PdfiumViewer;

namespace CalveRel.Services.Factory.Handlers;

/// <summary>
/// Monta o controle de visualização de um tipo de arquivo.
/// </summary>
public interface IDocumentHandler
{
    /// <param name="path">Caminho para o arquivo.</param>
    /// <param name="disableLinks">Se true, os links não são abertos pelo sistema.</param>
    /// <param name="content">Texto do documento.</param>
    /// <param name="links">Links encontrados no documento.</param>
    /// <param name="pdfRenderer">Renderizador do PDF, ou null quando não há.</param>
    Control Load(string path, bool disableLinks, out string content, out IReadOnlyList<string> links,
        out PdfRenderer? pdfRenderer);
}
