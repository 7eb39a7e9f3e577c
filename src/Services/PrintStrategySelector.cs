/*
 * Chooses how to print. A .pdf extension with a loaded document gets the PDF strategy. Anything
 * else, including a .pdf with no document, prints the text content.
 */
using CalveRel.Services.Strategy;
using PdfiumViewer;

namespace CalveRel.Services;

public static class PrintStrategySelector
{
    public static IPrintStrategy Select(string? extension, PdfDocument? pdfDoc, string? content)
    {
        // A null extension throws before any strategy is built.
        ArgumentNullException.ThrowIfNull(extension);

        extension = extension.ToUpperInvariant();

        if (extension == ".PDF" && pdfDoc != null)
            return new PdfPrintConcreteStrategy(pdfDoc);

        if (extension == ".TXT" || extension == ".RTF")
            return new TextPrintConcreteStrategy(content);

        return new TextPrintConcreteStrategy(content);
    }
}
