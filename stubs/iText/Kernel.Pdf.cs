// Stand-in for iText's iText.Kernel.Pdf classes, which no registry here serves: only what
// PdfLinkExtractor calls. The file is read by PDFsharp, opened read-only (Import mode, which
// PDFsharp names in place of its unimplemented ReadOnly).
using PdfSharp.Pdf.IO;

namespace iText.Kernel.Pdf;

public class PdfReader(string path) : IDisposable
{
    internal PdfSharp.Pdf.PdfDocument Document { get; } = PdfSharp.Pdf.IO.PdfReader.Open(path, PdfDocumentOpenMode.Import);

    public void Dispose() => Document.Dispose();
}

public class PdfDocument(PdfReader reader) : IDisposable
{
    public int GetNumberOfPages() => reader.Document.PageCount;

    /// <summary>
    /// Pages are 1-based.
    /// </summary>
    public PdfPage GetPage(int pageNumber) => new(reader.Document.Pages[pageNumber - 1]);

    public void Dispose()
    {
    }
}

public class PdfPage(PdfSharp.Pdf.PdfPage page)
{
    public IEnumerable<Annot.PdfAnnotation> GetAnnotations() =>
        page.Annotations.Cast<PdfSharp.Pdf.PdfDictionary>().Select(a => new Annot.PdfAnnotation(new PdfDictionary(a)));
}

public class PdfName(string value)
{
    public static readonly PdfName Link = new("/Link");
    public static readonly PdfName A = new("/A");
    public static readonly PdfName URI = new("/URI");

    internal string Value => value;

    public override bool Equals(object? obj) => obj is PdfName other && other.Value == value;

    public override int GetHashCode() => value.GetHashCode();
}

public class PdfDictionary(PdfSharp.Pdf.PdfDictionary dictionary)
{
    internal PdfSharp.Pdf.PdfDictionary Dictionary => dictionary;

    public bool ContainsKey(PdfName key) => dictionary.Elements.ContainsKey(key.Value);

    public PdfDictionary? GetAsDictionary(PdfName key) =>
        dictionary.Elements.GetDictionary(key.Value) is { } value ? new PdfDictionary(value) : null;

    public PdfString? GetAsString(PdfName key) =>
        ContainsKey(key) ? new PdfString(dictionary.Elements.GetString(key.Value)) : null;
}

public class PdfString(string value)
{
    public override string ToString() => value;
}
