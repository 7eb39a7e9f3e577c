/*
 * Prints a plain string to a named printer in 12-point Arial, one page at a time. It runs the same
 * redirected-printer check as the PDF strategy first.
 */
using CalveRel.Utils;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CalveRel.Services.Strategy;

/// <summary>
/// Printing strategy for .txt and .rtf files.
/// </summary>
public class TextPrintConcreteStrategy(string? content) : IPrintStrategy
{
    // Printing method based on PrintDocument with character position control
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

        // The PrintPage handler captures charIndex, which carries the read position from one page
        // to the next.
        int charIndex = 0;

        using var printDoc = new PrintDocument
        {
            PrinterSettings = new PrinterSettings { PrinterName = printerName }
        };

        printDoc.PrintPage += (s, e) =>
        {
            if (e.Graphics == null) return;

            using Font printFont = new Font("Arial", 12);

            // MeasureString reports how many of the remaining characters fit inside the page's
            // margin box.
            e.Graphics.MeasureString(content.Substring(charIndex), printFont, e.MarginBounds.Size,
                StringFormat.GenericDefault, out int charsFitted, out _);

            e.Graphics.DrawString(content.Substring(charIndex, charsFitted), printFont, Brushes.Black, e.MarginBounds);

            charIndex += charsFitted;
            // With 5000 characters and 1800 fitting on each page, the position moves to 1800, then
            // 3600, then 5000, so three pages print. Empty content prints one blank page.
            e.HasMorePages = charIndex < content.Length;
        };

        printDoc.Print();
    }
}
