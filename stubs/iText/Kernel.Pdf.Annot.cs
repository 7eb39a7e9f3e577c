// Stand-in for iText's PdfAnnotation, which no registry here serves: only what PdfLinkExtractor
// calls, over the annotation dictionary PDFsharp read.
namespace iText.Kernel.Pdf.Annot;

public class PdfAnnotation(PdfDictionary dictionary)
{
    public PdfName GetSubtype() => new(dictionary.Dictionary.Elements.GetName("/Subtype"));

    public PdfDictionary GetPdfObject() => dictionary;
}
