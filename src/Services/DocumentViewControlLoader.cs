using CalveRel.Enums;
using CalveRel.Services.Factory.Handlers;
using PdfiumViewer;
using System.Windows.Forms;

namespace CalveRel.Services
{
    /// <summary>
    /// Carrega o conteudo de um arquivo e o injeta no DocumentView
    /// </summary>
    public class DocumentViewControlLoader
    {
        /// <summary>
        /// Ultimo DocumentHandler dando suporte em seu DocumentView
        /// </summary>
        public IDocumentHandler? LastHandler { get; private set; }

        /// <summary>
        /// Indica o typo de arquivo. Exemplo: TXT
        /// </summary>
        public string FileExtensionText { get; private set; } = string.Empty;

        /// <summary>
        /// Variavel que armazenas os conteudo do documento
        /// </summary>
        public string DocumentContent { get; private set; } = string.Empty;

        /// <summary>
        /// Variavel que armazena todos os links encontrados no documento.
        /// </summary>
        public IReadOnlyList<string> AllLinks { get; private set; } = Array.Empty<string>();

        /// <summary>
        /// Carrega o arquivo especificado no caminho (path) selecionando o IDocumentHandler apropriado.
        /// </summary>
        /// <param name="path">Caminho para o arquivo.</param>
        /// <param name="disableLinks">Se true, desativa o processamento de links.</param>
        /// <returns>Controle do DocumentView carregado.</returns>
        public Control Load(string path, bool disableLinks, out PdfRenderer pdfRenderer)
        {
            // The non-PDF handlers also set this out value; for PDF, pdfHandler sets it.
            pdfRenderer = null;

            if (!File.Exists(path))
                throw new FileNotFoundException("Arquivo não encontrado.");

            // Example: "a.pdf" gives "PDF", which parses to FileExtension.Pdf with case ignored.
            string ext = Path.GetExtension(path)?.TrimStart('.').ToUpperInvariant();
            if (!Enum.TryParse<FileExtension>(ext, true, out var fileExt))
                throw new NotSupportedException($"Formato não suportado: {ext}");

            // This always comes out upper case, e.g. ".PDF", so later comparisons need to ignore
            // case.
            FileExtensionText = "." + ext;

            if (fileExt == FileExtension.Pdf)
            {
                // Check total pages for large-file optimizations
                int pageCount;
                // The file is opened once just to count its pages, then disposed before the
                // handler loads it again.
                using (var tempDoc = PdfDocument.Load(path))
                    pageCount = tempDoc.PageCount;

                // The flag passed to the handler is true only for PDFs of 500 pages or fewer.
                var pdfHandler = new PdfDocumentHandler(pageCount <= 500);
                LastHandler = pdfHandler;
                var view = pdfHandler.Load(path, disableLinks, out string doc, out var allLinks, out pdfRenderer);
                DocumentContent = doc;
                AllLinks = allLinks.ToList();
                return view;
            }

            var handler = DocumentHandlerFactory.CreateHandler(fileExt);
            LastHandler = handler;
            var control = handler.Load(path, disableLinks, out string content, out var links, out pdfRenderer);
            DocumentContent = content;
            AllLinks = links.ToList();
            return control;
        }
    }
}
