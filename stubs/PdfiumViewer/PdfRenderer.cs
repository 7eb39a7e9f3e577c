// Stand-in for PdfiumViewer's PdfRenderer control, which no registry here serves: it shows the
// page set in Page (0-based) of the document it was loaded with, scrollable.
namespace PdfiumViewer;

public class PdfRenderer : Panel
{
    private readonly PictureBox pageBox = new() { SizeMode = PictureBoxSizeMode.AutoSize };

    private int page;

    public PdfRenderer()
    {
        AutoScroll = true;
        BackColor = Color.Gray;
        Controls.Add(pageBox);
    }

    public PdfDocument Document { get; private set; } = null!;

    public int Page
    {
        get => page;
        set
        {
            page = value;
            pageBox.Image?.Dispose();
            pageBox.Image = Document.Render(page, 96);
        }
    }

    public void Load(PdfDocument document)
    {
        Document = document;
        Page = 0;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            pageBox.Image?.Dispose();
        base.Dispose(disposing);
    }
}
