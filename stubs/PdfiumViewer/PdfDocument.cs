// Stand-in for PdfiumViewer's PdfDocument, which no registry here serves: only the members
// CalveRel calls. Pages are counted and rendered by PDFium through Docnet.Core.
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;

namespace PdfiumViewer;

public class PdfDocument : IDisposable
{
    private readonly string path;

    private PdfDocument(string path)
    {
        this.path = path;
        using var reader = DocLib.Instance.GetDocReader(path, new PageDimensions(1));
        PageCount = reader.GetPageCount();
    }

    public int PageCount { get; }

    public static PdfDocument Load(string path) => new(path);

    /// <summary>
    /// Renders a page (0-based) on white at the given resolution.
    /// </summary>
    public Image Render(int page, float dpi)
    {
        using var reader = DocLib.Instance.GetDocReader(path, new PageDimensions(dpi / 72.0));
        using var pageReader = reader.GetPageReader(page);
        int width = pageReader.GetPageWidth(), height = pageReader.GetPageHeight();
        var bgra = pageReader.GetImage();

        using var layer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        var data = layer.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, layer.PixelFormat);
        for (int y = 0; y < height; y++)
            Marshal.Copy(bgra, y * width * 4, data.Scan0 + y * data.Stride, width * 4);
        layer.UnlockBits(data);

        var image = new Bitmap(width, height);
        using var g = Graphics.FromImage(image);
        g.Clear(Color.White);
        g.DrawImage(layer, 0, 0, width, height);
        return image;
    }

    /// <summary>
    /// Prints every page, or FromPage..ToPage (1-based) when PrintRange is SomePages, each page
    /// scaled to fit the printable area.
    /// </summary>
    public PrintDocument CreatePrintDocument()
    {
        var printDoc = new PrintDocument();
        int page = 0, last = 0;
        printDoc.BeginPrint += (_, _) =>
        {
            var settings = printDoc.PrinterSettings;
            bool some = settings.PrintRange == PrintRange.SomePages;
            page = some ? Math.Max(settings.FromPage - 1, 0) : 0;
            last = some ? Math.Min(settings.ToPage, PageCount) - 1 : PageCount - 1;
        };
        printDoc.PrintPage += (_, e) =>
        {
            using var image = Render(page, 150);
            var area = e.MarginBounds;
            var scale = Math.Min((float)area.Width / image.Width, (float)area.Height / image.Height);
            e.Graphics.DrawImage(image, area.X, area.Y, image.Width * scale, image.Height * scale);
            e.HasMorePages = ++page <= last;
        };
        return printDoc;
    }

    public void Dispose()
    {
    }
}
