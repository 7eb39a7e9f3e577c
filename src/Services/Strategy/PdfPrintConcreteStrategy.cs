/*
 * Sends a loaded PdfiumViewer document to a named printer. When only redirected printers are
 * allowed and the name is not one, it shows a warning box and returns instead of printing.
 */
using CalveRel.Utils;
using PdfiumViewer;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CalveRel.Services.Strategy;

/// <summary>
/// Printing strategy for .Pdf files.
/// </summary>
public class PdfPrintConcreteStrategy(PdfDocument pdfDocument) : IPrintStrategy
{
    public void Print(string printerName, bool onlyRedirectedPrinters = false)
    {
        // Defensive blocking: prevent local printing if enforced
        if (onlyRedirectedPrinters && !PrinterHelper.IsRdpPrinter(printerName))
        {
            MessageBox.Show("Impressão local não permitida.\nUse uma impressora redirecionada via RDP.",
                "Impressão bloqueada",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            return;
        }

        var printSettings = new PrinterSettings { PrinterName = printerName };

        // A new print document is created for each call and disposed once Print returns. The
        // PdfDocument itself is never disposed here.
        using var printDoc = pdfDocument.CreatePrintDocument();
        printDoc.PrinterSettings = printSettings;
        printDoc.Print();
    }
}
