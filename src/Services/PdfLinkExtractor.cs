/*
 * Collects web addresses from a PDF in two ways. iText reads Link annotations whose action
 * dictionary holds a URI, either across every page or on one page. PdfPig extracts the page text,
 * so that a regex can find http or https addresses written in it. Each list returned has its
 * duplicates removed.
 */
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Annot;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace CalveRel.Services
{
    public static class PdfLinkExtractor
    {
        public static IReadOnlyList<string> ExtractAnnotations(string path)
        {
            var links = new List<string>();
            using var reader = new PdfReader(path);
            using var pdfDoc = new PdfDocument(reader);
            // iText numbers pages from 1, so the loop runs up to and including the page count.
            for (int i = 1; i <= pdfDoc.GetNumberOfPages(); i++)
            {
                var page = pdfDoc.GetPage(i);
                foreach (var annot in page.GetAnnotations())
                {
                    // Only Link annotations are read, and every other annotation subtype is
                    // skipped.
                    if (annot.GetSubtype().Equals(PdfName.Link))
                    {
                        // A link without an action dictionary (A), or whose action has no URI
                        // entry, adds nothing.
                        var action = annot.GetPdfObject().GetAsDictionary(PdfName.A);
                        if (action != null && action.ContainsKey(PdfName.URI))
                        {
                            var uri = action.GetAsString(PdfName.URI);
                            if (uri != null)
                                links.Add(uri.ToString() ?? string.Empty);
                        }
                    }
                }
            }
            // The same URI linked on several pages is returned once.
            return links.Distinct().ToList();
        }

        public static string ExtractText(string path)
        {
            using var doc = UglyToad.PdfPig.PdfDocument.Open(path);
            // Each page's text, read in content order with its line breaks, is joined with a newline.
            return string.Join(Environment.NewLine, doc.GetPages().Select(p => ContentOrderTextExtractor.GetText(p)));
        }

        public static IReadOnlyList<string> ExtractLinksFromText(string text)
        {
            var links = new List<string>();
            var matches = System.Text.RegularExpressions.Regex.Matches(text, "https?://\\S+");
            foreach (System.Text.RegularExpressions.Match m in matches)
            {
                // Remove trailing punctuation if needed
                var url = m.Value.TrimEnd('.', ',', ';', ')', ']', '}', '"');
                links.Add(url);
            }
            return links.Distinct().ToList();
        }

        public static IReadOnlyList<string> ExtractLinksFromPage(string path, int pageIndex)
        {
            var links = new List<string>();
            using var reader = new PdfReader(path);
            using var pdfDoc = new PdfDocument(reader);
            var page = pdfDoc.GetPage(pageIndex + 1); // iText is 1-based
            foreach (var annot in page.GetAnnotations())
            {
                if (annot.GetSubtype().Equals(PdfName.Link))
                {
                    var action = annot.GetPdfObject().GetAsDictionary(PdfName.A);
                    if (action != null && action.ContainsKey(PdfName.URI))
                    {
                        var uri = action.GetAsString(PdfName.URI);
                        if (uri != null)
                            links.Add(uri.ToString() ?? string.Empty);
                    }
                }
            }
            // This method reads only the one page, but it removes duplicates in the same way as
            // ExtractAnnotations.
            return links.Distinct().ToList();
        }
    }
}
